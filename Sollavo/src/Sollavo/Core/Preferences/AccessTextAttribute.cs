using System;

namespace Sollavo.Core.Preferences
{
    /// <summary>
    /// The text shown for an enum member in a preference editor; an underscore marks the access
    /// key, e.g. "_Lemon".
    /// </summary>
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = false)]
    public class AccessTextAttribute : Attribute
    {
        public AccessTextAttribute(string accessText)
        {
            AccessText = accessText;
        }

        public string AccessText { get; private set; }
    }
}
