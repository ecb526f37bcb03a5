/*
 * Describes how a preference is grouped, ranked, captioned, shown and edited.
 */
using System;
using System.ComponentModel;

namespace Sollavo.Core.Preferences
{
    public interface IPreferenceInfo
    {
        string Group { get; }
        /// <summary>
        /// DefaultValue only records a default for designers and serializers; an implementation
        /// still has to return 0.0 itself.
        /// </summary>
        [DefaultValue(0.0)]
        double Rank { get; }
        string Caption { get; }
        [DefaultValue(false)]
        bool IsItemGroup { get; }
        [DefaultValue(null)]
        string? AccessText { get; }
        [DefaultValue(null)]
        object? DefaultValue { get; }
        [DefaultValue(null)]
        Type? UIEditorType { get; }
        [DefaultValue(null)]
        string? ToolTip { get; }
        [DefaultValue(false)]
        bool IsHidableDialog { get; }
        /// <summary>
        /// IsEnabled is the one flag declared with a default of true; the other two flags default
        /// to false.
        /// </summary>
        [DefaultValue(true)]
        bool IsEnabled { get; }
    }
}
