using System;

namespace Intuit.Tax.Installers.Setup
{
    /// <summary>
    /// The installer's start: the application controller runs the whole session.
    /// </summary>
    static class Program
    {
        [STAThread]
        static int Main()
        {
            try
            {
                new ApplicationController();
                return 0;
            }
            catch (Exception)
            {
                return 1;
            }
        }
    }
}
