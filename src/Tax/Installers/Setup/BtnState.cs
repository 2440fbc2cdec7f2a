namespace Intuit.Tax.Installers.Setup
{
    /// <summary>
    /// The state a BitmapButton draws: each has its own image.
    /// </summary>
    public enum BtnState
    {
        Normal,
        Inactive,
        MouseOver,
        Pushed,
        Focused
    }
}
