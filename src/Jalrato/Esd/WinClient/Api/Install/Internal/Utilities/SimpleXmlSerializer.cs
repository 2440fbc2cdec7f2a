using System;
using Intuit.Jalrato.Esd.Core.Portable.Xml;

namespace Intuit.Jalrato.Esd.WinClient.Api.Install.Internal.Utilities
{
    /// <summary>
    /// Reads an object of a given type from XML.
    /// </summary>
    internal static class SimpleXmlSerializer
    {
        public static object FromXml(Type type, string xml)
        {
            return XmlSerializer.FromXml(Activator.CreateInstance(type, true), xml);
        }
    }
}
