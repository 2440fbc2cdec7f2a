/*
 * A serializable pair of strings, a name and a value, both null until set.
 */
using System;

namespace Intuit.Jalrato.Esd.Core.Portable.Definitions
{
    [Serializable]
    public class ExtensionProperty
    {
        public String Name
        {
            get;
            set;
        }

        public String Value
        {
            get;
            set;
        }
    }
}
