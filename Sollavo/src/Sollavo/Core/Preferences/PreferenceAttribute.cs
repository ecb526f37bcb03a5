using System;
using System.ComponentModel.Composition;
using Sollavo.Core.Metadata;

namespace Sollavo.Core.Preferences
{
    /// <summary>
    /// Marks a MetadataKey field as a preference shown in the preferences dialog. The key is
    /// exported to MEF under the MetadataKey contract, with this attribute's values as its
    /// IPreferenceInfo metadata.
    /// </summary>
    [MetadataAttribute]
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property, AllowMultiple = false)]
    public class PreferenceAttribute : ExportAttribute, IPreferenceInfo
    {
        public PreferenceAttribute() : base(typeof(MetadataKey))
        {
            IsEnabled = true;
        }

        public string Group { get; set; }

        public double Rank { get; set; }

        public string Caption { get; set; }

        public bool IsItemGroup { get; set; }

        public string AccessText { get; set; }

        public object DefaultValue { get; set; }

        public Type UIEditorType { get; set; }

        public string ToolTip { get; set; }

        public bool IsHidableDialog { get; set; }

        public bool IsEnabled { get; set; }
    }
}
