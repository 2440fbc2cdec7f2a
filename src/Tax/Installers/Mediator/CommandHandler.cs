using System;

namespace Intuit.Tax.Installers.Mediator
{
    /// <summary>
    /// A command subscriber: returns its answer, or null when it did not handle the command.
    /// </summary>
    public delegate object CommandHandler(object sender, EventArgs args);
}
