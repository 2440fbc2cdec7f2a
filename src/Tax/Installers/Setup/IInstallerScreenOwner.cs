using System.Windows.Forms;

namespace Intuit.Tax.Installers.Setup
{
    /// <summary>
    /// What the screens and the parent form ask of the object that shows them
    /// (InstallerUIController): navigation, messages, the install variables and the install process.
    /// </summary>
    public interface IInstallerScreenOwner : IInstallerDataDictionary, IInstallProcessOwner
    {
        InstallerParentForm ParentWindow { get; }
        bool ForceClose { get; set; }

        void displayInstallerScreen(IInstallerScreen sender, string screenName, bool comeback);
        void displayExitScreen(IInstallerScreen sender);
        void displayHelpTopicForScreen(IInstallerScreen sender, string screenName);
        void displayErrorMessage(string error, string caption);
        void displayInfoWindow(string title, string contentPath);
        void displayInfoWindowText(string title, string text);
        void displayRuntimeErrorMessageAndExit(string error, string caption);
        void displayImpendingComputerShutdownMessage();
        string getAlternateScreenFromOwner(string original);
        void exitUI(bool force);

        void formClosingButton_Clicked(object sender, FormClosingEventArgs e);
        void formCloseButton_Clicked(object sender, FormClosingEventArgs e);
    }
}
