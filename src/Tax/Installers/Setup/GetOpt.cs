using System;
using System.Collections.Generic;

namespace Intuit.Tax.Installers.Setup
{
    /// <summary>
    /// Command-line switches in the forms /x, /x=value and /x value. A spec names a switch; an "="
    /// in it lets the switch take a value. Tokens that are no defined switch (such as the program
    /// path) are skipped, and a value-taking switch takes the next token unless that is a switch.
    /// </summary>
    public class GetOpt
    {
        private string[] m_args;
        private Dictionary<string, bool> m_takesValue = new Dictionary<string, bool>(StringComparer.OrdinalIgnoreCase);
        private Dictionary<string, string> m_options = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        public GetOpt(string[] args)
        {
            m_args = args ?? new string[0];
        }

        public void SetOpts(string[] specs)
        {
            foreach (string spec in specs)
            {
                string name = spec.TrimEnd('?');
                bool takesValue = name.EndsWith("=");
                m_takesValue[name.TrimEnd('=')] = takesValue;
            }
        }

        public void Parse()
        {
            m_options.Clear();
            for (int i = 0; i < m_args.Length; i++)
            {
                string value;
                string name = SwitchName(m_args[i], out value);
                if (name == null)
                {
                    continue;
                }
                string dummy;
                if (value == null && m_takesValue[name] && i + 1 < m_args.Length && SwitchName(m_args[i + 1], out dummy) == null)
                {
                    value = m_args[++i];
                }
                m_options[name] = value;
            }
        }

        // the defined switch a token names, or null
        private string SwitchName(string token, out string value)
        {
            value = null;
            if (String.IsNullOrEmpty(token) || token[0] != '/')
            {
                return null;
            }
            string name = token.Substring(1);
            int equals = name.IndexOf('=');
            if (equals >= 0)
            {
                value = name.Substring(equals + 1);
                name = name.Substring(0, equals);
            }
            bool takesValue;
            if (!m_takesValue.TryGetValue(name, out takesValue) || (value != null && !takesValue))
            {
                value = null;
                return null;
            }
            return name;
        }

        public bool IsDefined(string name)
        {
            return m_options.ContainsKey(name);
        }

        public bool HasArgument(string name)
        {
            string value;
            return m_options.TryGetValue(name, out value) && value != null;
        }

        public string GetOptionArg(string name)
        {
            string value;
            m_options.TryGetValue(name, out value);
            return value;
        }
    }
}
