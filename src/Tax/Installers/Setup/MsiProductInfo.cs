/*
 * Holds an MSI package's absolute path, product name, product code, joined command-line arguments
 * and an Add/Remove flag, fixed at construction and exposed read-only; it is serializable for
 * passing as custom action data.
 */
using System;
using System.Text;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using Intuit.Dalvevik.Esd.Core.Specific.Installation;

namespace Intuit.Tax.Installers.Setup
{
    /// <summary>
    /// Custom action data to send to MSI install
    /// </summary>
    [Serializable]
    public class MsiProductInfo
    {
        private string m_packagePath;
        private string m_productName;
        private string m_productCode;
        private string m_cmdLineParams;
        private bool m_showInAddRemove;

        public MsiProductInfo(string path, string pname, string productcode, List<string> cmdLineParams, bool showInAddRemove)
        {
            // A relative path is resolved against the current working directory here, so later
            // directory changes don't alter it.
            string exactFullPath = Path.GetFullPath(path); // instead of using the relative path, we use the full file path.
            
            m_packagePath = exactFullPath;
            m_productName = pname;
            m_productCode = productcode;

            string[] arrayOfCmds = cmdLineParams.ToArray();
            StringBuilder bldr = new StringBuilder();
            // Each argument gets a trailing space: ["/qn", "A=1"] becomes "/qn A=1 ", and an empty
            // list gives "".
            foreach (string cmd in arrayOfCmds)
            {
                bldr.AppendFormat("{0} ", cmd);        
            }
            m_cmdLineParams = bldr.ToString();

            m_showInAddRemove = showInAddRemove;
        }

        public string MsiPackagePath
        {
            get
            {
                // Existence is checked on each read rather than at construction, so a missing
                // package throws MsiException with code 2318 only when accessed.
                if (!File.Exists(m_packagePath))
                {
                    throw new MsiException(2318u, string.Format("MSI Package {0} does not exist", this.m_packagePath), false);
                }
                return m_packagePath;
            }
        }

        public string MsiProductName
        {
            get { return m_productName; }
        }

        public string MsiProductCode
        {
            get { return m_productCode; }
        }

        public string MsiCommandLineParams
        {
            get { return m_cmdLineParams; }
        }

        public bool MsiShowInAddRemove
        {
            get { return m_showInAddRemove; }
        }
    }
}
