using System;

namespace Intuit.Tax.Installers.Mediator
{
    /// <summary>
    /// Sends an event to every handler subscribed under its key.
    /// </summary>
    public interface IEventMediator
    {
        void Subscribe(object messageKey, EventHandler eventHandler);
        void Unsubscribe(object messageKey, EventHandler eventHandler);
        void Publish(object messageKey, object sender, EventArgs args);
    }
}
