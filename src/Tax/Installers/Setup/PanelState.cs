namespace Intuit.Tax.Installers.Setup
{
    /// <summary>
    /// What a CollapsiblePanel is doing: standing still, opening or closing.
    /// </summary>
    public enum PanelState
    {
        Static,
        Expanding,
        Collapsing
    }
}
