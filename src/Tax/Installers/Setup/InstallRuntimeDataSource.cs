using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Text.RegularExpressions;
using System.Xml;
using Microsoft.Win32;

namespace Intuit.Tax.Installers.Setup.Common
{
    /// <summary>
    /// The install variables read from config.xml, by key and in file order. The file holds one
    /// element per variable under a root whose name attribute is the product name:
    ///   RuntimeVariable name value; MsiInstallVariable name value;
    ///   MSIPackage name path productcode installOrder showInAddRemove version description cmdLineArgs;
    ///   RegistryVariable root subkey name kind value; IniVariable name value file section;
    ///   InstallerScreen name prev next;
    /// and the enveloped Signature. A value may name another variable as [NAME]; a relative
    /// package path is taken from the folder of config.xml.
    /// </summary>
    internal class InstallRuntimeDataSource
    {
        private string m_productName;
        private List<string> m_keys = new List<string>();
        private Dictionary<string, InstallVariable> m_variables = new Dictionary<string, InstallVariable>();
        private object m_syncLock = new object();

        public InstallRuntimeDataSource(string configFilePath)
        {
            if (configFilePath == null || !File.Exists(configFilePath))
            {
                throw new InstallerException(String.Format("Installation configuration file {0} was not found", configFilePath ?? "config.xml"));
            }
            XmlDocument doc = new XmlDocument();
            doc.Load(configFilePath);
            string configDir = Path.GetDirectoryName(Path.GetFullPath(configFilePath));
            m_productName = attribute(doc.DocumentElement, "name");

            foreach (XmlNode node in doc.DocumentElement.ChildNodes)
            {
                XmlElement e = node as XmlElement;
                if (e == null)
                {
                    continue;
                }
                string name = attribute(e, "name");
                string value = attribute(e, "value");
                switch (e.Name)
                {
                    case "RuntimeVariable":
                        setInstallVariableForKey(name, new RuntimeVariable(name, value));
                        break;
                    case "MsiInstallVariable":
                        setInstallVariableForKey(name, new MsiInstallVariable(name, value));
                        break;
                    case "MSIPackage":
                        string path = attribute(e, "path");
                        setInstallVariableForKey(name, new MsiPackageVariable(name, Path.IsPathRooted(path) ? path : Path.Combine(configDir, path),
                            attribute(e, "productcode"), Int32.Parse(attribute(e, "installOrder") ?? "0"), attribute(e, "showInAddRemove") != "false",
                            attribute(e, "version"), attribute(e, "description"), attribute(e, "cmdLineArgs") ?? ""));
                        break;
                    case "RegistryVariable":
                        RegistryValueKind kind = (RegistryValueKind)Enum.Parse(typeof(RegistryValueKind), attribute(e, "kind") ?? "String");
                        RegistryVariable reg = new RegistryVariable(attribute(e, "root"), attribute(e, "subkey"), name, kind, value);
                        setInstallVariableForKey(registryKey(reg), reg);
                        break;
                    case "IniVariable":
                        setInstallVariableForKey(name, new IniVariable(name, value, attribute(e, "file"), attribute(e, "section")));
                        break;
                    case "InstallerScreen":
                        setInstallVariableForKey(name, new InstallerScreenVariable(name, attribute(e, "prev"), attribute(e, "next")));
                        break;
                    case "Signature":
                        break;
                    default:
                        Trace.WriteLine(String.Format("InstallRuntimeDataSource: unknown element {0} in {1}", e.Name, configFilePath));
                        break;
                }
            }
        }

        private static string attribute(XmlElement e, string name)
        {
            return e.HasAttribute(name) ? e.GetAttribute(name) : null;
        }

        private static string registryKey(RegistryVariable reg)
        {
            return String.Format(@"{0}\{1}\{2}", reg.Root, reg.SubKey, reg.Name);
        }

        public bool isInstallVariableDefined(string key)
        {
            lock (m_syncLock)
            {
                return m_variables.ContainsKey(key);
            }
        }

        public InstallVariable getInstallVariableForKey<T>(string key) where T : InstallVariable
        {
            InstallVariable var;
            lock (m_syncLock)
            {
                m_variables.TryGetValue(key, out var);
            }
            return var as T;
        }

        public void setInstallVariableForKey(string key, InstallVariable var)
        {
            lock (m_syncLock)
            {
                if (!m_variables.ContainsKey(key))
                {
                    m_keys.Add(key);
                }
                m_variables[key] = var;
            }
        }

        public List<T> getVariablesOfType<T>() where T : InstallVariable
        {
            List<T> result = new List<T>();
            lock (m_syncLock)
            {
                foreach (string key in m_keys)
                {
                    T var = m_variables[key] as T;
                    if (var != null)
                    {
                        result.Add(var);
                    }
                }
            }
            return result;
        }

        public void printAllVariablesToConsole()
        {
            foreach (InstallVariable var in getVariablesOfType<InstallVariable>())
            {
                Trace.WriteLine(String.Format("{0} {1} = {2}", var.GetType().Name, var.Name, var.Value));
            }
        }

        // replaces each [NAME] with the value of variable NAME, if defined
        private string expand(string text)
        {
            if (text == null)
            {
                return null;
            }
            return Regex.Replace(text, @"\[([^\[\]]+)\]", m =>
            {
                InstallVariable var = getInstallVariableForKey<InstallVariable>(m.Groups[1].Value);
                return var != null && var.Value != null ? var.Value.ToString() : m.Value;
            });
        }

        /// <summary>
        /// Resolves the [NAME] references in the values of the variables of a type, with the values
        /// they have now (e.g. INSTALLDIR as the user chose it).
        /// </summary>
        public void normalizeVariableValuesOfType<T>() where T : InstallVariable
        {
            foreach (T var in getVariablesOfType<T>())
            {
                string value = var.Value as string;
                for (int i = 0; i < 8 && value != null && value != expand(value); i++)
                {
                    value = expand(value);
                }
                if (value != null)
                {
                    var.setValue(value);
                }
            }
        }

        public void writeRegistryEntries()
        {
            foreach (RegistryVariable reg in getVariablesOfType<RegistryVariable>())
            {
                object value = reg.Value;
                if (reg.Kind == RegistryValueKind.DWord)
                {
                    value = Int32.Parse(reg.Value.ToString());
                }
                else if (reg.Kind == RegistryValueKind.QWord)
                {
                    value = Int64.Parse(reg.Value.ToString());
                }
                else if (value is string)
                {
                    value = expand((string)value);
                }
                new RegistryVariable(reg.Root, expand(reg.SubKey), reg.Name, reg.Kind, value).SaveToRegistry();
            }
        }

        /// <summary>
        /// Writes each ini variable as name=value into its section, keeping the rest of the file.
        /// </summary>
        public void saveIniEntries()
        {
            foreach (IniVariable ini in getVariablesOfType<IniVariable>())
            {
                string file = expand(ini.IniFile);
                List<string> lines = File.Exists(file) ? new List<string>(File.ReadAllLines(file)) : new List<string>();
                string entry = ini.Name + "=" + expand(ini.Value as string ?? ini.ToString());
                int section = lines.FindIndex(l => l.Trim().Equals("[" + ini.Section + "]", StringComparison.OrdinalIgnoreCase));
                if (section < 0)
                {
                    lines.Add("[" + ini.Section + "]");
                    lines.Add(entry);
                }
                else
                {
                    int end = lines.FindIndex(section + 1, l => l.Trim().StartsWith("["));
                    end = end < 0 ? lines.Count : end;
                    int at = lines.FindIndex(section + 1, end - section - 1, l => l.Split('=')[0].Trim().Equals(ini.Name, StringComparison.OrdinalIgnoreCase));
                    if (at < 0)
                    {
                        lines.Insert(end, entry);
                    }
                    else
                    {
                        lines[at] = entry;
                    }
                }
                Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(file)));
                File.WriteAllLines(file, lines.ToArray());
            }
        }

        /// <summary>
        /// Writes the variables as they are now in the layout of config.xml, without a signature.
        /// </summary>
        public void saveConfigurationXmlFile(string path)
        {
            XmlDocument doc = new XmlDocument();
            doc.AppendChild(doc.CreateXmlDeclaration("1.0", "utf-8", null));
            XmlElement root = doc.CreateElement("InstallerConfiguration");
            doc.AppendChild(root);
            if (m_productName != null)
            {
                root.SetAttribute("name", m_productName);
            }
            foreach (InstallVariable var in getVariablesOfType<InstallVariable>())
            {
                XmlElement e;
                if (var is MsiPackageVariable)
                {
                    e = packageElement(doc, (MsiPackageVariable)var);
                }
                else
                {
                    e = doc.CreateElement(var is InstallerScreenVariable ? "InstallerScreen" : var.GetType().Name);
                    e.SetAttribute("name", var.Name);
                    if (var is InstallerScreenVariable)
                    {
                        e.SetAttribute("prev", ((InstallerScreenVariable)var).PrevScreenName);
                        e.SetAttribute("next", ((InstallerScreenVariable)var).NextScreenName);
                    }
                    else
                    {
                        e.SetAttribute("value", var.ToString());
                    }
                    if (var is RegistryVariable)
                    {
                        e.SetAttribute("root", ((RegistryVariable)var).Root);
                        e.SetAttribute("subkey", ((RegistryVariable)var).SubKey);
                        e.SetAttribute("kind", ((RegistryVariable)var).Kind.ToString());
                    }
                    if (var is IniVariable)
                    {
                        e.SetAttribute("file", ((IniVariable)var).IniFile);
                        e.SetAttribute("section", ((IniVariable)var).Section);
                    }
                }
                root.AppendChild(e);
            }
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(path)));
            doc.Save(path);
        }

        private static XmlElement packageElement(XmlDocument doc, MsiPackageVariable package)
        {
            XmlElement e = doc.CreateElement("MSIPackage");
            e.SetAttribute("name", package.Name);
            e.SetAttribute("path", package.MsiPackagePath);
            e.SetAttribute("productcode", package.MsiProductCode);
            e.SetAttribute("installOrder", package.InstallOrder.ToString());
            e.SetAttribute("showInAddRemove", package.ShowInAddRemove ? "true" : "false");
            e.SetAttribute("version", package.MsiVersion);
            e.SetAttribute("description", package.Description);
            e.SetAttribute("cmdLineArgs", package.CommandLineArgs);
            return e;
        }

        /// <summary>
        /// Adds a package to an installed config.xml, replacing the entry of the same name.
        /// </summary>
        public void addMsiPackageInfoToConfigurationXmlFile(string path, MsiPackageVariable package)
        {
            XmlDocument doc = new XmlDocument();
            doc.Load(path);
            foreach (XmlElement e in doc.DocumentElement.SelectNodes("MSIPackage"))
            {
                if (String.Compare(e.GetAttribute("name"), package.Name, true) == 0)
                {
                    doc.DocumentElement.RemoveChild(e);
                }
            }
            doc.DocumentElement.AppendChild(packageElement(doc, package));
            doc.Save(path);
        }
    }
}
