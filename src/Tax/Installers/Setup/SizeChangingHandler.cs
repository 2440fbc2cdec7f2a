using System;

namespace Intuit.Tax.Installers.Setup
{
    /// <summary>
    /// Raised by a CollapsiblePanel on each step of its animation.
    /// </summary>
    public delegate void SizeChangingHandler(object sender, EventArgs e);
}
