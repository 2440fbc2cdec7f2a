using System.Windows.Forms;

namespace Intuit.Tax.Installers.Setup
{
    /// <summary>
    /// The read-only rich text of the floating info windows. Nothing prints it, so it holds no
    /// more than a RichTextBox.
    /// </summary>
    public class PrintableRichTextBox : RichTextBox
    {
    }
}
