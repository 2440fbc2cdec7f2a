/*
 * Reads an application descriptor from XML text or a file and copies the application's Domain,
 * Version and Name (as ParentName) onto each of its component descriptors. The three public
 * methods each log a failure, rethrow BaseException subtypes unchanged and wrap anything else in
 * GeneralException with the same message.
 */
using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Reflection;

using Intuit.Jalrato.Esd.Core.Portable.Xml;
using Intuit.Jalrato.Esd.Core.Util;
using Intuit.Jalrato.Esd.WinClient.Api.Install.Internal.Logging;
using Intuit.Jalrato.Esd.WinClient.Api.Install.Internal.Utilities;

namespace Intuit.Jalrato.Esd.WinClient.Api.Install
{
    public sealed class ApplicationDescriptor : DeliveryTarget
    {
        private static readonly InstallLogger sLogger = InstallLogger.GetInstance(MethodInfo.GetCurrentMethod().DeclaringType);

        public static ApplicationDescriptor FromXml(string xml)
        {
            try
            {
                sLogger.Method(MethodInfo.GetCurrentMethod(), xml);
                ParamValidator.CheckIsNotNullOrEmptyString(xml, "xml");

                ApplicationDescriptor applicationDescriptor = (ApplicationDescriptor) SimpleXmlSerializer.FromXml(typeof(ApplicationDescriptor), xml);
                // Components take the application's identity here, overwriting whatever the XML
                // gave them; e.g. application "A" at version "2.0" gives every component
                // ParentName "A" and Version "2.0".
                foreach (ComponentDescriptor componentDescriptor in applicationDescriptor.ComponentDescriptors)
                {
                    componentDescriptor.Domain = applicationDescriptor.Domain;
                    componentDescriptor.Version = applicationDescriptor.Version;
                    componentDescriptor.ParentName = applicationDescriptor.Name;
                }
                return applicationDescriptor;
            }
            catch (Exception ex)
            {
                sLogger.Error(ex);
                if (ex is BaseException)
                    throw;
                throw new GeneralException(ex.Message, ex);
            }
        }

        public static ApplicationDescriptor FromXmlFile(string fileName)
        {
            try
            {
                sLogger.Method(MethodInfo.GetCurrentMethod(), fileName);
                ParamValidator.CheckIsNotNullOrEmptyString(fileName, "fileName");
                
                // Reads the whole file as text and delegates; an error inside FromXml is logged
                // there and again here before being rethrown.
                return FromXml(File.ReadAllText(fileName));
            }
            catch (Exception ex)
            {
                sLogger.Error(ex);
                if (ex is BaseException)
                    throw;
                throw new GeneralException(ex.Message, ex);
            }
        }

        /// <summary>
        /// Created empty and exposed without a setter, so callers add to this same instance.
        /// </summary>
        private Collection<ComponentDescriptor> mComponentDescriptors = new Collection<ComponentDescriptor>();

        public Collection<ComponentDescriptor> ComponentDescriptors
        {
            get { return mComponentDescriptors; }
        }

        public override string ToString()
        {
            try
            {
                // ToString returns the XML form, so printing or concatenating a descriptor
                // serializes it and can throw.
                return XmlSerializer.ToXml(this);
            }
            catch (Exception ex)
            {
                sLogger.Error(ex);
                if (ex is BaseException)
                    throw;
                throw new GeneralException(ex.Message, ex);
            }
        }
    }
}
