// Stand-in for the update-service client API's configuration: an application's settings, kept in
// the service's store (see ServiceStore.cs).
using System;
using System.IO;

namespace Intuit.Jalrato.Esd.WinClient.Api.Configuration
{
    public enum AutomaticUpdateSetting
    {
        UpdateAutomatically,
        NotifyBeforeUpdating,
        TurnOffAutoDeliveryService
    }

    public static class ConfigurationManager
    {
        public static ApplicationSettings GetSettings(string applicationId)
        {
            return new ApplicationSettings(ServiceStore.PathOf(applicationId, ".setting"));
        }
    }

    /// <summary>
    /// An application's settings; each one is stored when it is set.
    /// </summary>
    public class ApplicationSettings
    {
        private readonly string mFileName;

        internal ApplicationSettings(string fileName)
        {
            mFileName = fileName;
        }

        /// <summary>
        /// UpdateAutomatically until another setting is stored.
        /// </summary>
        public AutomaticUpdateSetting AutoUpdateSetting
        {
            get
            {
                return File.Exists(mFileName)
                    ? (AutomaticUpdateSetting)Enum.Parse(typeof(AutomaticUpdateSetting), File.ReadAllText(mFileName).Trim())
                    : AutomaticUpdateSetting.UpdateAutomatically;
            }
            set { File.WriteAllText(mFileName, value + Environment.NewLine); }
        }
    }
}
