// Stand-in for the update-service client API's application descriptor: an application, the
// components it registers with the update service and its UX settings, read from an XML file
// (SkinnableUX.xml in the installed product) of this layout:
//   <Application id="..." name="..." domain="..." version="...">
//     <UXSettings appIconLocation="..." bannerImageLocation="..." />
//     <Component id="..." domain="..." name="..." displayName="..." version="..." />
//   </Application>
using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Xml;

namespace Intuit.Jalrato.Esd.WinClient.Api
{
    public class ApplicationDescriptor
    {
        private readonly Collection<ComponentDescriptor> mComponents = new Collection<ComponentDescriptor>();
        private readonly UXSettings mUXSettings = new UXSettings();

        public string Id { get; private set; }

        public string Name { get; private set; }

        public string Domain { get; private set; }

        public string Version { get; private set; }

        public Collection<ComponentDescriptor> Components
        {
            get { return mComponents; }
        }

        public UXSettings UXSettings
        {
            get { return mUXSettings; }
        }

        /// <summary>
        /// Reads the descriptor. A missing file gives FileNotFoundException; a file that is not a
        /// descriptor gives GeneralException.
        /// </summary>
        public static ApplicationDescriptor FromXmlFile(string fileName)
        {
            XmlElement root = Load(fileName);
            ApplicationDescriptor descriptor = new ApplicationDescriptor();
            descriptor.Id = root.GetAttribute("id");
            descriptor.Name = root.GetAttribute("name");
            descriptor.Domain = root.GetAttribute("domain");
            descriptor.Version = root.GetAttribute("version");
            foreach (XmlElement component in root.GetElementsByTagName("Component"))
            {
                descriptor.Components.Add(new ComponentDescriptor(component.GetAttribute("id"), component.GetAttribute("domain"),
                    component.GetAttribute("name"), component.GetAttribute("displayName"), component.GetAttribute("version")));
            }
            XmlElement ux = root["UXSettings"];
            if (ux != null)
            {
                descriptor.UXSettings.AppIconLocation = ux.GetAttribute("appIconLocation");
                descriptor.UXSettings.BannerImageLocation = ux.GetAttribute("bannerImageLocation");
            }
            return descriptor;
        }

        public static string GetApplicationIdFromXmlFile(string fileName)
        {
            return Load(fileName).GetAttribute("id");
        }

        private static XmlElement Load(string fileName)
        {
            if (!File.Exists(fileName))
            {
                throw new FileNotFoundException("The application descriptor was not found.", fileName);
            }
            XmlDocument document = new XmlDocument();
            try
            {
                document.Load(fileName);
            }
            catch (XmlException ex)
            {
                throw new GeneralException(ex.Message, ex);
            }
            XmlElement root = document.DocumentElement;
            if (root.Name != "Application" || String.IsNullOrEmpty(root.GetAttribute("id")))
            {
                throw new GeneralException(String.Format("{0} is not an application descriptor with an id.", fileName));
            }
            return root;
        }

        /// <summary>
        /// Writes the descriptor in the layout FromXmlFile reads.
        /// </summary>
        internal void Save(string fileName)
        {
            XmlDocument document = new XmlDocument();
            XmlElement root = document.CreateElement("Application");
            document.AppendChild(root);
            root.SetAttribute("id", Id);
            root.SetAttribute("name", Name);
            root.SetAttribute("domain", Domain);
            root.SetAttribute("version", Version);
            XmlElement ux = document.CreateElement("UXSettings");
            ux.SetAttribute("appIconLocation", UXSettings.AppIconLocation);
            ux.SetAttribute("bannerImageLocation", UXSettings.BannerImageLocation);
            root.AppendChild(ux);
            foreach (ComponentDescriptor component in Components)
            {
                XmlElement element = document.CreateElement("Component");
                element.SetAttribute("id", component.Id);
                element.SetAttribute("domain", component.Domain);
                element.SetAttribute("name", component.Name);
                element.SetAttribute("displayName", component.DisplayName);
                element.SetAttribute("version", component.Version);
                root.AppendChild(element);
            }
            document.Save(fileName);
        }
    }

    public class ComponentDescriptor
    {
        public ComponentDescriptor(string id, string domain, string name, string displayName, string version)
        {
            Id = id;
            Domain = domain;
            Name = name;
            DisplayName = displayName;
            Version = version;
        }

        public string Id { get; private set; }

        public string Domain { get; private set; }

        public string Name { get; private set; }

        public string DisplayName { get; private set; }

        public string Version { get; private set; }
    }

    /// <summary>
    /// The icon and banner that the update service shows for the application.
    /// </summary>
    public class UXSettings
    {
        public string AppIconLocation { get; set; }

        public string BannerImageLocation { get; set; }
    }
}
