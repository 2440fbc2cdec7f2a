namespace Intuit.Tax.Installers.Setup
{
    /// <summary>
    /// A wizard screen as the screen owner sees it: a name, and the names of the screens
    /// before and after it in the config's screen list.
    /// </summary>
    public interface IInstallerScreen
    {
        string ScreenName { get; }
        string PrevScreenName { get; set; }
        string NextScreenName { get; }
    }
}
