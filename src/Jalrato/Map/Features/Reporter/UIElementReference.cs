using System;

namespace Intuit.Jalrato.Map.Features.Reporter
{
    /// <summary>
    /// Points at a name/value pair inside a report block, e.g. ("UserDetailsInfo", "Email"), whose
    /// value is known only once the user has filled in the dialog.
    /// </summary>
    [Serializable]
    public class UIElementReference
    {
        public UIElementReference(string infoName, string name)
        {
            InfoName = infoName;
            Name = name;
        }

        public string InfoName { get; private set; }
        public string Name { get; private set; }
    }
}
