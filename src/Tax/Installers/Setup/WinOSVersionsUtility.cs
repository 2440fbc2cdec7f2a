using System;

namespace Intuit.Tax.Installers.Setup
{
    /// <summary>
    /// Windows versions by major.minor number, with the service pack of the running system.
    /// </summary>
    public static class WinOSVersionsUtility
    {
        public class OSVersionInfo
        {
            public static readonly OSVersionInfo WinXP = new OSVersionInfo(5, 1, 0);
            public static readonly OSVersionInfo Vista = new OSVersionInfo(6, 0, 0);

            private int m_major;
            private int m_minor;
            private int m_servicePackMajor;

            protected OSVersionInfo(int major, int minor, int servicePackMajor)
            {
                m_major = major;
                m_minor = minor;
                m_servicePackMajor = servicePackMajor;
            }

            public int OSServicePackMajor
            {
                get { return m_servicePackMajor; }
            }

            // compares major.minor only; a missing version counts as the lowest
            private static int Compare(OSVersionInfo left, OSVersionInfo right)
            {
                if (ReferenceEquals(left, null) || ReferenceEquals(right, null))
                {
                    return (ReferenceEquals(left, null) ? 0 : 1) - (ReferenceEquals(right, null) ? 0 : 1);
                }
                return left.m_major != right.m_major ? left.m_major.CompareTo(right.m_major) : left.m_minor.CompareTo(right.m_minor);
            }

            public static bool operator <(OSVersionInfo left, OSVersionInfo right) { return Compare(left, right) < 0; }
            public static bool operator >(OSVersionInfo left, OSVersionInfo right) { return Compare(left, right) > 0; }
            public static bool operator <=(OSVersionInfo left, OSVersionInfo right) { return Compare(left, right) <= 0; }
            public static bool operator >=(OSVersionInfo left, OSVersionInfo right) { return Compare(left, right) >= 0; }
            public static bool operator ==(OSVersionInfo left, OSVersionInfo right) { return Compare(left, right) == 0; }
            public static bool operator !=(OSVersionInfo left, OSVersionInfo right) { return Compare(left, right) != 0; }

            public override bool Equals(object obj)
            {
                return obj is OSVersionInfo && this == (OSVersionInfo)obj;
            }

            public override int GetHashCode()
            {
                return (m_major << 16) ^ m_minor;
            }

            public override string ToString()
            {
                return String.Format("{0}.{1} SP{2}", m_major, m_minor, m_servicePackMajor);
            }
        }

        /// <summary>
        /// The version of the running operating system.
        /// </summary>
        public class OperatingSystemVersion : OSVersionInfo
        {
            public OperatingSystemVersion()
                : base(Environment.OSVersion.Version.Major, Environment.OSVersion.Version.Minor, ServicePackNumber(Environment.OSVersion.ServicePack))
            {
            }

            // "Service Pack 3" gives 3; no service pack gives 0
            private static int ServicePackNumber(string servicePack)
            {
                int number = 0;
                foreach (char c in servicePack ?? "")
                {
                    if (Char.IsDigit(c))
                    {
                        number = number * 10 + (c - '0');
                    }
                    else if (number > 0)
                    {
                        break;
                    }
                }
                return number;
            }
        }
    }
}
