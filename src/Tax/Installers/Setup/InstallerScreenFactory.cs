using System;

namespace Intuit.Tax.Installers.Setup
{
    /// <summary>
    /// Creates the screens of the config's screen list: the name given is the class name in this
    /// namespace.
    /// </summary>
    public static class InstallerScreenFactory
    {
        public static InstallerScreen CreateInstallerScreen(string screenClassName, IInstallerScreenOwner owner, string name, string prev, string next)
        {
            Type screenType = typeof(InstallerScreen).Assembly.GetType(typeof(InstallerScreen).Namespace + "." + screenClassName);
            if (screenType == null || !typeof(InstallerScreen).IsAssignableFrom(screenType))
                throw new InstallerException(String.Format("No installer screen is called {0}", screenClassName));
            System.Diagnostics.Trace.WriteLine("Creating installer screen " + name);
            return (InstallerScreen)Activator.CreateInstance(screenType, owner, name, prev, next);
        }
    }
}
