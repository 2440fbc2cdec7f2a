using Intuit.Tax.Installers.Mediator;

namespace Intuit.Tax.Installers.Setup
{
    /// <summary>
    /// The events the installer sends about other copies of itself.
    /// </summary>
    public static class ApplicationEventMediator
    {
        public const string SecondCopyOfSelfWindowVisible = "Intuit.Tax.Installers.Setup.ApplicationEvents.SecondCopyOfSelfWindowVisible";
        public const string LaunchedSecondCopyOfSelfEvent = "Intuit.Tax.Installers.Setup.ApplicationEvents.LaunchedSecondCopyOfSelfEvent";

        private static IEventMediator myEventMediator;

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
