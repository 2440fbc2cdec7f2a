namespace Intuit.Tax.Installers.Setup
{
    /// <summary>
    /// Folders a Browser can start from; the values are those of Environment.SpecialFolder.
    /// </summary>
    public enum SpecialFolders
    {
        Desktop = 0x0000,
        Personal = 0x0005,
        ProgramFiles = 0x0026
    }
}
