namespace Intuit.Tax.Installers.Setup
{
    /// <summary>
    /// What the installer does in this run.
    /// </summary>
    public enum ApplicationMode
    {
        Install,
        Uninstall
    }
}
