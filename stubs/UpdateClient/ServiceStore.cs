// Stand-in for the update service's own store: the folder that STUB_UPDATE_SERVICE_DIR names
// (else the current folder) holds <application id>.xml, the registered descriptor, and
// <application id>.setting, the name of its automatic-update setting.
using System;
using System.IO;

namespace Intuit.Jalrato.Esd.WinClient.Api
{
    internal static class ServiceStore
    {
        internal static string PathOf(string applicationId, string extension)
        {
            if (String.IsNullOrEmpty(applicationId))
            {
                throw new GeneralException("No application id was given.");
            }
            string folder = Environment.GetEnvironmentVariable("STUB_UPDATE_SERVICE_DIR");
            if (String.IsNullOrEmpty(folder))
            {
                folder = Environment.CurrentDirectory;
            }
            Directory.CreateDirectory(folder);
            return Path.Combine(folder, applicationId + extension);
        }
    }

    /// <summary>
    /// Registers applications and their components with the update service.
    /// </summary>
    public static class RegistrationManager
    {
        public static void Register(ApplicationDescriptor descriptor)
        {
            descriptor.Save(ServiceStore.PathOf(descriptor.Id, ".xml"));
        }
    }
}
