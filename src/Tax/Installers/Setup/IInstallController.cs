namespace Intuit.Tax.Installers.Setup
{
    /// <summary>
    /// What the wizard asks of the application controller.
    /// </summary>
    interface IInstallController : IInstallProcessOwner, IInstallerDataDictionary
    {
        bool isInstallVariableDefined(string key);
        ApplicationMode getMode();
        string getAlternateScreenFromOwner(string origScreen);
        bool isOkToQuitApplication();
        void ExitApplication();
        int itemsInstalled();
    }
}
