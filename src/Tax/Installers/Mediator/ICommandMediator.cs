using System;

namespace Intuit.Tax.Installers.Mediator
{
    /// <summary>
    /// Routes a command to the handlers subscribed under its key and returns the first answer.
    /// </summary>
    public interface ICommandMediator
    {
        void Subscribe(object messageKey, CommandHandler eventHandler);
        void Unsubscribe(object messageKey, CommandHandler eventHandler);
        object Publish(object messageKey, object sender, EventArgs args);
    }
}
