/*
 * Defines the two XmlSerializer shapes of California's state submission manifest, one for
 * individual returns and one for business returns. Each static class nests its own manifest class
 * and enums, so the two sets can share type names and the XML namespace without clashing in C#.
 * Callers set the properties and serialize the manifest class, which becomes a
 * CASubmissionManifest root element.
 */
using System;
using System.Xml.Serialization;

namespace Sollavo.Taxes.ElectronicFiling.Proxy
{
    // California's own individual submission manifest schema (FTB), filled by
    // SubmissionManifestBuilder for the agency id "CA".
    public static class CAIndividual
    {
        /// <summary>
        /// String properties left null are left out of the XML, while the enum properties are
        /// always written, so an enum left unset is written as its first member.
        /// </summary>
        [Serializable]
        [XmlType(Namespace = "http://www.ftb.ca.gov/efile")]
        [XmlRoot("CASubmissionManifest", Namespace = "http://www.ftb.ca.gov/efile", IsNullable = false)]
        public class CASubmissionManifestType
        {
            public string SubmissionId { get; set; }

            public string EFIN { get; set; }

            public CAGovernmentCodeType GovernmentCode { get; set; }

            /// <summary>
            /// If never set, this is Item540, written as "540".
            /// </summary>
            public CASubmissionType SubmissionType { get; set; }

            public string TaxYear { get; set; }

            /// <summary>
            /// The element is named SubmissionCategoryType here but SubmissionCategory in the
            /// business manifest.
            /// </summary>
            public CASubmissionCategoryType SubmissionCategoryType { get; set; }

            public string PrimaryNameControl { get; set; }

            public string SpouseSSN { get; set; }

            public string SpouseNameControl { get; set; }

            public string IRSSubmissionId { get; set; }

            /// <summary>
            /// Both attributes are written on the root element under these exact lowercase names.
            /// </summary>
            [XmlAttribute]
            public string submissionManifestVersion { get; set; }

            [XmlAttribute]
            public string importedIrsSchemaVersion { get; set; }
        }

        [Serializable]
        [XmlType(Namespace = "http://www.ftb.ca.gov/efile")]
        public enum CAGovernmentCodeType
        {
            CA
        }

        [Serializable]
        [XmlType(Namespace = "http://www.ftb.ca.gov/efile")]
        public enum CASubmissionType
        {
            /// <summary>
            /// XmlEnum supplies the text that is written, since a C# member name cannot start with
            /// a digit.
            /// </summary>
            [XmlEnum("540")] Item540,
            [XmlEnum("541")] Item541
        }

        [Serializable]
        [XmlType(Namespace = "http://www.ftb.ca.gov/efile")]
        public enum CASubmissionCategoryType
        {
            Standard
        }
    }

    // California's own business submission manifest schema (FTB), filled by
    // SubmissionManifestBuilder for the agency id "CABUS"; members missing on the source are
    // looked up with the "CABusiness" prefix.
    public static class CABusiness
    {
        /// <summary>
        /// Shares its root element name and namespace with the individual manifest, so only the
        /// members below tell the two documents apart.
        /// </summary>
        [Serializable]
        [XmlType(Namespace = "http://www.ftb.ca.gov/efile")]
        [XmlRoot("CASubmissionManifest", Namespace = "http://www.ftb.ca.gov/efile", IsNullable = false)]
        public class CASubmissionManifestType
        {
            public string SubmissionId { get; set; }

            public string EFIN { get; set; }

            public CAGovernmentCodeType GovernmentCode { get; set; }

            public CASubmissionType SubmissionType { get; set; }

            public string TaxYear { get; set; }

            public CASubmissionCategoryType SubmissionCategory { get; set; }

            public string EntityId { get; set; }

            public string NameControl { get; set; }

            public string IRSSubmissionId { get; set; }

            [XmlAttribute]
            public string submissionManifestVersion { get; set; }

            [XmlAttribute]
            public string importedIrsSchemaVersion { get; set; }
        }

        [Serializable]
        [XmlType(Namespace = "http://www.ftb.ca.gov/efile")]
        public enum CAGovernmentCodeType
        {
            CA
        }

        [Serializable]
        [XmlType(Namespace = "http://www.ftb.ca.gov/efile")]
        public enum CASubmissionType
        {
            /// <summary>
            /// Having no XmlEnum, this default member is written as the text TaxReturn.
            /// </summary>
            TaxReturn,
            [XmlEnum("100")] Item100,
            [XmlEnum("100S")] Item100S,
            [XmlEnum("565")] Item565
        }

        [Serializable]
        [XmlType(Namespace = "http://www.ftb.ca.gov/efile")]
        public enum CASubmissionCategoryType
        {
            /// <summary>
            /// Standard is the value written when the category is never set.
            /// </summary>
            Standard,
            AutomaticExtension,
            ExemptOrganization
        }
    }
}
