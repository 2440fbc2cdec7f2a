using Intuit.Tax.Installers.Mediator;

namespace Intuit.Tax.Installers.Setup.MSIAPI
{
    /// <summary>
    /// This class provides initialized Mediators to use
    /// These mediators catch the commands to be executed and events to be sent
    /// </summary>
    public static class InstallerUpdatesMediator
    {
        /// <summary>
        /// Created lazily without locking, so concurrent first access from two threads could create
        /// two instances.
        /// </summary>
        private static ICommandMediator myCommandMediator;
        private static IEventMediator myEventMediator;

        /// <summary>
        /// Return a command mediator for handling messages to execute
        /// </summary>
        public static ICommandMediator CommandMediator
        {
            // Every caller shares this one instance, which lets subscribers and publishers in
            // different classes reach each other.
            get
            {
                if (myCommandMediator == null)
                {
                    myCommandMediator = new LocalCommandMediator();
                }
                return myCommandMediator;
            }
        }

        /// <summary>
        /// Return an event mediator for handling sending of event messages
        /// </summary>
        public static IEventMediator EventMediator
        {
            get
            {
                if (myEventMediator == null)
                {
                    myEventMediator = new LocalEventMediator();
                }
                return myEventMediator;
            }
        }
    }
}
