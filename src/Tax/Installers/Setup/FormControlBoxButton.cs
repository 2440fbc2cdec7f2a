namespace Intuit.Tax.Installers.Setup
{
    /// <summary>
    /// A title-bar button (close, minimize, maximize) of the borderless windows. ButtonValue
    /// counts the clicks of the close button.
    /// </summary>
    public class FormControlBoxButton : BitmapButton
    {
        public new int ButtonValue { get; set; }
    }
}
