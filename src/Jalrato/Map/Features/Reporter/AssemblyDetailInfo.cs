/*
 * Loads an assembly by display name or by file path and records what it finds as name-value pairs
 * and child infos. It records whether the load worked, the assembly's full name, location, file
 * name and version, one entry for each assembly-level custom attribute, and a file detail entry
 * for its file on disk. The constructor checks the name and passes it to Initialize, and
 * CollectData expects that same name as its first argument. The three properties write and read
 * pairs under fixed keys, so each getter returns what CollectData stored.
 */
using System;
using System.IO;
using System.Reflection;

using Intuit.Jalrato.Map.Features.Reporter.Tracing;
using Intuit.Jalrato.Map.Core.ExceptionHandling;

namespace Intuit.Jalrato.Map.Features.Reporter
{
    [Serializable()]
    public sealed class AssemblyDetailInfo : ReportInfo
    {
        public AssemblyDetailInfo(string name)
        {
            ReporterTraceSource.Instance.Enter(name);

            // Rejects an empty or null name before collection, because CollectData uses it both to
            // choose a loader and as the recorded assembly name when loading fails.
            ErrorUtilities.ValidateArgumentsNotEmptyOrNull("name", name);


            InfoDisplayName = "Assembly Detail Info";
            Initialize(name);

            ReporterTraceSource.Instance.Exit();
        }

        protected override void CollectData(params object[] initializationArgs)
        {
            ReporterTraceSource.Instance.Enter();

            // The name must arrive as the first argument and be a string, or this cast throws
            // InvalidCastException.
            string name = (string)initializationArgs[0];

            Assembly tempAssembly;
            // A backslash marks a file path: "System.Xml" goes to Assembly.Load, while
            // C:\lib\a.dll goes to Assembly.LoadFile; a path written only with forward slashes
            // takes the Load branch.
            if (name.IndexOf(@"\", StringComparison.OrdinalIgnoreCase) == -1)
            {
                try
                {
                    tempAssembly = Assembly.Load(name);
                }
                catch (Exception x)
                {
                    ReporterTraceSource.Instance.Error(x);
                    // On failure the requested name and Exists = "False" are stored before the
                    // exception is rethrown, so those two pairs are present whatever the caller
                    // does with the exception.
                    AssemblyInfoName = name;
                    AddNameValuePair("Exists", false.ToString());
                    throw;
                }
            }
            else
            {
                try
                {
                    tempAssembly = Assembly.LoadFile(name);
                }
                catch (Exception x)
                {
                    ReporterTraceSource.Instance.Error(x);
                    AssemblyInfoName = name;
                    AddNameValuePair("Exists", false.ToString());
                    throw;
                }
            }
            // Reached only after one of the loaders succeeded, so "True" here pairs with the
            // "False" written in either catch.
            AddNameValuePair("Exists", true.ToString());


            AssemblyName assemblyName = tempAssembly.GetName();
            // The full display name, with version, culture and public key token, replaces the
            // short name the constructor was given.
            AssemblyInfoName = assemblyName.FullName;
            Location = tempAssembly.Location;
            // FileName is derived from Location, so it must be set after it; for C:\lib\a.dll it
            // is "a.dll".
            FileName = Path.GetFileName(Location);
            AddNameValuePair("Version", tempAssembly.GetName().Version.ToString());

            object[] attributes = tempAssembly.GetCustomAttributes(false);

            Attribute attrib;
            CustomInfo customInfo;

            // Each assembly-level attribute becomes its own CustomInfo named by TypeId, which by
            // default is the attribute's type, so two attributes of one type give two entries with
            // the same name.
            foreach (Attribute attribute_loopVariable in attributes)
            {
                attrib = attribute_loopVariable;

                customInfo = new CustomInfo(attrib.TypeId.ToString());
                customInfo.WriteProperties(attrib);
                AddInfo(customInfo);
            }

            // The file detail entry is added after all attribute entries, so it is the last child.
            FileDetailInfo fileDetailInfo = new FileDetailInfo(tempAssembly.Location);
            AddInfo(fileDetailInfo);
            ReporterTraceSource.Instance.Exit();
        }

        public string AssemblyInfoName
        {
            get
            {
                ReporterTraceSource.Instance.Enter();

                // Reads the pair stored under "AssemblyName" by the private setter; FileName and
                // Location use their own keys the same way.
                string returnString = SelectSingleNameValuePairValue("AssemblyName");

                ReporterTraceSource.Instance.ExitReturn(returnString);
                return returnString;
            }
            private set
            {
                ReporterTraceSource.Instance.Enter(value);

                AddNameValuePair("AssemblyName", value);

                ReporterTraceSource.Instance.Exit();
            }
        }

        public string FileName
        {
            get
            {
                ReporterTraceSource.Instance.Enter();

                string returnString = SelectSingleNameValuePairValue("FileName");

                ReporterTraceSource.Instance.ExitReturn(returnString);
                return returnString;
            }
            private set
            {
                ReporterTraceSource.Instance.Enter(value);

                AddNameValuePair("FileName", value);

                ReporterTraceSource.Instance.Exit();
            }
        }

        public string Location
        {
            get
            {
                ReporterTraceSource.Instance.Enter();

                string returnString = SelectSingleNameValuePairValue("Location");

                ReporterTraceSource.Instance.ExitReturn(returnString);
                return returnString;
            }
            private set
            {
                ReporterTraceSource.Instance.Enter(value);

                AddNameValuePair("Location", value);

                ReporterTraceSource.Instance.Exit();
            }
        }

    }
}
