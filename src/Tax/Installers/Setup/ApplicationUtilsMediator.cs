using Intuit.Tax.Installers.Mediator;

namespace Intuit.Tax.Installers.Setup
{
    /// <summary>
    /// The commands ApplicationUtils asks for (command line, executable path, dialogs), so that a
    /// caller can answer them before ApplicationUtils is first touched.
    /// </summary>
    public static class ApplicationUtilsMediator
    {
        public const string GetCommandLine = "Intuit.Tax.Installers.Setup.ApplicationUtilsCommands.GetCommandLine";
        public const string GetExecutablePath = "Intuit.Tax.Installers.Setup.ApplicationUtilsCommands.GetExecutablePath";
        public const string GetErrorWindowDialog = "Intuit.Tax.Installers.Setup.ApplicationUtilsCommands.GetErrorWindowDialog";

        private static ICommandMediator myCommandMediator;

        /// <summary>
        /// Return a command mediator for handling messages to execute
        /// </summary>
        public static ICommandMediator CommandMediator
        {
            get
            {
                if (myCommandMediator == null)
                {
                    myCommandMediator = new LocalCommandMediator();
                }
                return myCommandMediator;
            }
        }
    }
}
