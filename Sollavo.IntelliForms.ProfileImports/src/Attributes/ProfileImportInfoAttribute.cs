/*
 * Marks a property or field as a MEF export whose contract type is MetadataKey. The
 * MetadataAttribute marker makes MEF publish the attribute's public properties as export metadata.
 * IProfileImportInfo mirrors those property names, so consumers can read that metadata through it
 * as a typed view.
 */
using System;
using System.ComponentModel.Composition;
using Sollavo.IntelliForms.Forms;
using Sollavo.Metadata;

namespace Sollavo.IntelliForms.ProfileImports.Attributes
{
    [MetadataAttribute, AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
    class ProfileImportInfoAttribute : ExportAttribute, IProfileImportInfo
    {
        public string FormField { get; private set; }
        public ProfileTypes ProfileType { get; private set; }
        public string FormField2 { get; private set; }
        public string Header { get; private set; }
        public ProfileTypes ProfileType2 { get; private set; }
        public double Rank { get; private set; }
        public bool Required { get; private set; }

        /// <summary>
        /// Only the first profile type and form field are required. Leaving the rest out gives a
        /// null header, ProfileTypes.None with a null second field, rank 0 and not required.
        /// </summary>
        public ProfileImportInfoAttribute(ProfileTypes profileType, string formField, string header = null, ProfileTypes profileType2 = ProfileTypes.None, string formField2 = null, double rank = 0, bool required = false)
            : base(typeof(MetadataKey))
        {
            ProfileType = profileType;
            FormField = formField;
            ProfileType2 = profileType2;
            FormField2 = formField2;
            Header = header;
            Rank = rank;
            Required = required;
        }
    }

    /// <summary>
    /// Each property name and type must match one on ProfileImportInfoAttribute, or MEF cannot fill
    /// the metadata view.
    /// </summary>
    public interface IProfileImportInfo
    {
        string FormField { get; }
        ProfileTypes ProfileType { get; }
        string FormField2 { get; }
        ProfileTypes ProfileType2 { get; }
        string Header { get; }
        double Rank { get; }
        bool Required { get; }
    }
}
