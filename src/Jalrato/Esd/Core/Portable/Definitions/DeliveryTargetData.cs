/*
 * Serializable set of strings naming a delivery target by domain, name, platform and version, with
 * ParentName pointing at an enclosing target.
 */
using System;

namespace Intuit.Jalrato.Esd.Core.Portable.Definitions
{
    [Serializable]
    public class DeliveryTargetData
    {
        #region public properties

        public string Domain { get; set; }

        public string Name { get; set; }

        public string Platform { get; set; }

        public string Version { get; set; }

        public string ParentName { get; set; }

        #endregion public properties
    }
}
