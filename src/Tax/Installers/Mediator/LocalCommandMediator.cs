using System;
using System.Collections.Generic;
using System.Diagnostics;


namespace Intuit.Tax.Installers.Mediator
{
    /// <summary>
    /// This class is meant to be a singleton in one AppDomain.
    /// </summary>
    public class LocalCommandMediator : ICommandMediator
    {
        /// <summary>
        /// CommandMap creates this on first use. Keys are the messageKey's ToString text.
        /// </summary>
        Dictionary<string, LocalCommandDispatch> myCommandMap;

        /// <summary>
        /// Guards myCommandMap and its creation.
        /// </summary>
        readonly object myCommandMapLock = new object();

        /// <summary>
        /// Private class wrapping an event with a publish method
        /// </summary>
        class LocalCommandDispatch
        {
            /// <summary>
            /// This no-op keeps m_delegates non-null, so GetInvocationList always works. It is
            /// first in the list, so it runs last, and its null result means "not handled".
            /// </summary>
            private CommandHandler m_delegates = delegate { return null; };

            public event CommandHandler delegateList
            { 
                add
                {
                    // Compare-and-swap retry: if another thread changed m_delegates between the
                    // read and the swap, rebuild from the new value so no subscription is lost.
                    CommandHandler tempEvent = m_delegates;
                    CommandHandler tempDelegate;
                    do
                    {
                        tempDelegate = tempEvent;
                        CommandHandler newDelegate = (CommandHandler)Delegate.Combine(tempDelegate, value);
                        tempEvent = System.Threading.Interlocked.CompareExchange<CommandHandler>(
                            ref m_delegates, newDelegate, tempDelegate);
                    }
                    while (tempEvent != tempDelegate);
                }
                remove
                {
                    CommandHandler tempEvent = m_delegates;
                    CommandHandler tempDelegate;
                    do
                    {
                        tempDelegate = tempEvent;
                        // Removing a handler that is not in the list leaves it unchanged.
                        CommandHandler newDelegate = (CommandHandler)Delegate.Remove(tempDelegate, value);
                        tempEvent = System.Threading.Interlocked.CompareExchange<CommandHandler>(
                            ref m_delegates, newDelegate, tempDelegate);
                    }
                    while (tempEvent != tempDelegate);

                }
            }

            /// <summary>
            /// Will call all event handlers in reverse order of subscription until one results a non-null result,
            /// then it will return that result to the caller. If it returns null, it is assumed no request subscriber
            /// handled the request.
            /// </summary>
            public object Publish(object sender, EventArgs args)
            {
                // break when we get a reply
                Delegate[] dels = this.m_delegates.GetInvocationList();

                // The list is a snapshot, so subscribing during a publish does not affect it. The
                // newest subscriber runs first, and the first non-null result stops the loop.
                for (int i = dels.Length - 1; i >= 0; i--)
                {
                    try
                    {
                        // DynamicInvoke wraps handler exceptions in TargetInvocationException. The
                        // rethrow skips the remaining handlers.
                        object result = dels[i].DynamicInvoke(new object[] { sender, args });
                        if (result != null)
                        {
                            return result;
                        }
                    }
                    catch (Exception ex)
                    {
                        Trace.WriteLine("LocalEventMediator error: " + ex.Message);
                        throw;
                    }
                }
                return null;
            }
        }

        /// <summary>
        /// Subscriber method
        /// </summary>
        public void Subscribe(object messageKey, CommandHandler eventHandler)
        {
            // Different key objects with the same string text share one channel. A null key throws
            // here.
            string key = messageKey.ToString();

            lock (myCommandMapLock)
            {
                // remove duplicates before we add
                Unsubscribe(key, eventHandler);

                if(!CommandMap.ContainsKey(key))
                {
                    CommandMap[key] = new LocalCommandDispatch();
                }

                CommandMap[key].delegateList += eventHandler;
            }
        }

        /// <summary>
        /// Unsubscriber method
        /// </summary>
        public void Unsubscribe(object messageKey, CommandHandler eventHandler)
        {
            string key = messageKey.ToString();

            lock (myCommandMapLock)
            {
                if (!CommandMap.ContainsKey(key))
                {
                    return;
                }

                CommandMap[key].delegateList -= eventHandler;
            }
        }

        /// <summary>
        /// Publisher method
        /// </summary>
        public object Publish(object messageKey, object sender, EventArgs args)
        {
            string key = messageKey.ToString();

            LocalCommandDispatch dispatch;
            lock (myCommandMapLock)
            {
                if (!CommandMap.TryGetValue(key, out dispatch))
                {
                    // A key nobody has subscribed to gives the same null as "not handled".
                    return null;
                }
            }

            return dispatch.Publish(sender, args);
        }

        Dictionary<string, LocalCommandDispatch> CommandMap
        {
            get
            {
                if (myCommandMap == null)
                    myCommandMap = new Dictionary<string, LocalCommandDispatch>();
                return myCommandMap;
            }
        }
    }
}
