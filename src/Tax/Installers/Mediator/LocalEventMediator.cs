using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace Intuit.Tax.Installers.Mediator
{
    /// <summary>
    /// This class is meant to be a singleton in one AppDomain. Keys are the messageKey's ToString
    /// text, as in LocalCommandMediator.
    /// </summary>
    public class LocalEventMediator : IEventMediator
    {
        Dictionary<string, EventHandler> myEventMap = new Dictionary<string, EventHandler>();

        /// <summary>
        /// Subscriber method
        /// </summary>
        public void Subscribe(object messageKey, EventHandler eventHandler)
        {
            string key = messageKey.ToString();
            lock (myEventMap)
            {
                EventHandler handlers;
                myEventMap.TryGetValue(key, out handlers);
                // remove duplicates before we add
                myEventMap[key] = (EventHandler)Delegate.Combine(Delegate.Remove(handlers, eventHandler), eventHandler);
            }
        }

        /// <summary>
        /// Unsubscriber method
        /// </summary>
        public void Unsubscribe(object messageKey, EventHandler eventHandler)
        {
            string key = messageKey.ToString();
            lock (myEventMap)
            {
                EventHandler handlers;
                if (myEventMap.TryGetValue(key, out handlers))
                {
                    myEventMap[key] = (EventHandler)Delegate.Remove(handlers, eventHandler);
                }
            }
        }

        /// <summary>
        /// Publisher method: calls every subscriber of the key in order of subscription.
        /// </summary>
        public void Publish(object messageKey, object sender, EventArgs args)
        {
            EventHandler handlers;
            lock (myEventMap)
            {
                myEventMap.TryGetValue(messageKey.ToString(), out handlers);
            }
            if (handlers == null)
            {
                return;
            }
            try
            {
                handlers(sender, args);
            }
            catch (Exception ex)
            {
                Trace.WriteLine("LocalEventMediator error: " + ex.Message);
                throw;
            }
        }
    }
}
