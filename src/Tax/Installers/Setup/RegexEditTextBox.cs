using System;
using System.Drawing;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace Intuit.Tax.Installers.Setup
{
    /// <summary>
    /// A text box checked against a regular expression: the text is valid when it matches, or,
    /// with NegateRegEx, when it does not. Invalid text is shown in ErrorColor.
    /// </summary>
    public class RegexEditTextBox : TextBox
    {
        private Color m_normalColor;

        public RegexEditTextBox()
        {
            ErrorColor = Color.Red;
            RegularExpression = "";
        }

        public Color ErrorColor { get; set; }
        public bool NegateRegEx { get; set; }
        public string RegularExpression { get; set; }

        public bool ValidContents()
        {
            bool matches = Regex.IsMatch(Text, RegularExpression ?? "");
            return NegateRegEx ? !matches : matches;
        }

        protected override void OnTextChanged(EventArgs e)
        {
            if (ForeColor != ErrorColor)
                m_normalColor = ForeColor;
            ForeColor = ValidContents() ? m_normalColor : ErrorColor;
            base.OnTextChanged(e);
        }
    }
}
