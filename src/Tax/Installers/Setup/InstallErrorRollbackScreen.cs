namespace Intuit.Tax.Installers.Setup
{
    /// <summary>
    /// The screen of a failed install: the error's heading, text and code, with Finish, Try
    /// Again or Exit (InstallCancelFinishScreen's layout and setters).
    /// </summary>
    public class InstallErrorRollbackScreen : InstallCancelFinishScreen
    {
        public InstallErrorRollbackScreen(IInstallerScreenOwner owner, string name, string prev, string next)
            : base(owner, name, prev, next)
        {
        }
    }
}
