using System;

namespace Sollavo.IntelliForms.BaseModels.Properties
{
    /// <summary>
    /// Marks a member whose strings may (or, with false, may not) be localized. It is read by code
    /// inspection only and changes nothing at run time.
    /// </summary>
    [AttributeUsage(AttributeTargets.All, AllowMultiple = false, Inherited = true)]
    public sealed class CanBeLocalizedAttribute : Attribute
    {
        public CanBeLocalizedAttribute() : this(true)
        {
        }

        public CanBeLocalizedAttribute(bool canBeLocalized)
        {
            CanBeLocalized = canBeLocalized;
        }

        public bool CanBeLocalized { get; private set; }
    }

    /// <summary>
    /// Marks a symbol that is used although no code calls it (by reflection, or as an event
    /// handler's unused parameter), so code inspection does not report it as unused.
    /// </summary>
    [AttributeUsage(AttributeTargets.All, AllowMultiple = false, Inherited = true)]
    public sealed class UsedImplicitlyAttribute : Attribute
    {
    }
}
