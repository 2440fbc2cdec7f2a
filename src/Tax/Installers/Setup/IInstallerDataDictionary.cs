using System.Collections.Generic;

namespace Intuit.Tax.Installers.Setup
{
    /// <summary>
    /// The install variables of this run, by key and by type.
    /// </summary>
    public interface IInstallerDataDictionary
    {
        InstallVariable getInstallVariableForKey<T>(string key) where T : InstallVariable;
        void setInstallVariableForKey(string key, InstallVariable var);
        List<T> getVariablesOfType<T>() where T : InstallVariable;
    }
}
