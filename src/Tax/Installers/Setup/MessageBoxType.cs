namespace Intuit.Tax.Installers.Setup
{
    /// <summary>
    /// The kinds of CustomErrorMessageBox: an error or a warning with an OK button, or the
    /// restart question with Restart Now and Restart Later.
    /// </summary>
    public enum MessageBoxType
    {
        ERROR,
        WARNING,
        REBOOT
    }
}
