using System;
using System.ComponentModel.Composition;
using Sollavo.IntelliForms.Infrastructure.Interfaces;
using Sollavo.Metadata;

namespace Sollavo.IntelliForms.Infrastructure.Attributes
{
    /// <summary>
    /// Marks a MetadataKey field as a preference shown in the preferences dialog. The key is
    /// exported to MEF under the MetadataKey contract, with this attribute's values as its
    /// IPreferenceInfo metadata (read by PreferenceItemsResolver).
    /// </summary>
    [MetadataAttribute]
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property, AllowMultiple = false)]
    public class PreferenceAttribute : ExportAttribute, IPreferenceInfo
    {
        public PreferenceAttribute() : base(typeof(MetadataKey))
        {
        }

        public string Group { get; set; }

        public double Rank { get; set; }

        public string SubGroup { get; set; }

        public double SubGroupRank { get; set; }

        public string Caption { get; set; }

        public string AccessText { get; set; }

        /// <summary>
        /// Type of an editor used instead of the default one.
        /// </summary>
        public Type CustomEditorType { get; set; }

        public string ToolTip { get; set; }

        public bool IsHidableDialog { get; set; }

        public bool IsDevModePreference { get; set; }
    }
}
