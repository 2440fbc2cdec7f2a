namespace Intuit.Tax.Installers.Setup
{
    /// <summary>
    /// Window messages the main form handles.
    /// </summary>
    internal static class NativeMethods
    {
        public const int WM_QUERYENDSESSION = 0x0011;
        public const int ENDSESSION_CLOSEAPP = 0x1;
    }
}
