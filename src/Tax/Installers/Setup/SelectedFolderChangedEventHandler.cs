namespace Intuit.Tax.Installers.Setup
{
    /// <summary>
    /// Raised by a Browser when another folder is selected.
    /// </summary>
    public delegate void SelectedFolderChangedEventHandler(object sender, SelectedFolderChangedEventArgs e);
}
