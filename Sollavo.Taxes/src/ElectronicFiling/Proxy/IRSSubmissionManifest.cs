using System;
using System.Xml.Serialization;

namespace Sollavo.Taxes.ElectronicFiling.Proxy
{
    // The e-file schema classes: the submission manifests that SubmissionManifestBuilder fills by
    // member name from the efile (TwEfile, CAEfile, CABusinessEfile) and serializes with
    // XmlSerializer. They hold the members the builders set.

    /// <summary>The IRS (federal) submission manifest.</summary>
    [Serializable]
    [XmlType(Namespace = "http://www.irs.gov/efile")]
    [XmlRoot("IRSSubmissionManifest", Namespace = "http://www.irs.gov/efile", IsNullable = false)]
    public class IRSSubmissionManifest
    {
        public string SubmissionId { get; set; }

        public string EFIN { get; set; }

        public string TaxYr { get; set; }

        public GovernmentCodeType GovernmentCd { get; set; }

        [XmlIgnore]
        public bool GovernmentCdSpecified { get; set; }

        public IRSSubmissionManifestFederalSubmissionTypeCd FederalSubmissionTypeCd { get; set; }

        [XmlElement(DataType = "date")]
        public DateTime TaxPeriodBeginDt { get; set; }

        [XmlElement(DataType = "date")]
        public DateTime TaxPeriodEndDt { get; set; }

        public string TempId { get; set; }

        public string PrimarySSN { get; set; }

        public string PrimaryNameControlTxt { get; set; }

        public string SpouseSSN { get; set; }

        public string SpouseNameControlTxt { get; set; }

        public string FederalEIN { get; set; }

        public string BusinessNameControlTxt { get; set; }
    }

    /// <summary>The federal submission type codes; each XmlEnum name is the return type code
    /// that the efile's ReturnTypeCd carries.</summary>
    [Serializable]
    [XmlType(Namespace = "http://www.irs.gov/efile")]
    public enum IRSSubmissionManifestFederalSubmissionTypeCd
    {
        [XmlEnum("ORIG")] ORIG,
        [XmlEnum("1040")] Item1040,
        [XmlEnum("1040A")] Item1040A,
        [XmlEnum("1040EZ")] Item1040EZ,
        [XmlEnum("1040SS")] Item1040SS,
        [XmlEnum("1040PR")] Item1040PR,
        [XmlEnum("4868")] Item4868,
        [XmlEnum("2350")] Item2350,
        [XmlEnum("9465")] Item9465,
        [XmlEnum("56")] Item56,
        [XmlEnum("1041")] Item1041,
        [XmlEnum("1065")] Item1065,
        [XmlEnum("1065B")] Item1065B,
        [XmlEnum("1120")] Item1120,
        [XmlEnum("1120S")] Item1120S,
        [XmlEnum("1120F")] Item1120F,
        [XmlEnum("1120POL")] Item1120POL,
        [XmlEnum("7004")] Item7004,
        [XmlEnum("8868")] Item8868,
        [XmlEnum("990")] Item990,
        [XmlEnum("990EZ")] Item990EZ,
        [XmlEnum("990PF")] Item990PF,
        [XmlEnum("990T")] Item990T,
        [XmlEnum("94x")] Item94x,
        [XmlEnum("Unknown")] Unknown
    }

    /// <summary>The government (agency) codes: the state abbreviation followed by "ST".</summary>
    [Serializable]
    [XmlType(Namespace = "http://www.irs.gov/efile")]
    public enum GovernmentCodeType
    {
        IRS,
        ALST, AKST, AZST, ARST, CAST, COST, CTST, DEST, DCST, FLST, GAST, HIST, IDST, ILST, INST, IAST,
        KSST, KYST, LAST, MEST, MDST, MAST, MIST, MNST, MSST, MOST, MTST, NEST, NVST, NHST, NJST, NMST,
        NYST, NCST, NDST, OHST, OKST, ORST, PAST, RIST, SCST, SDST, TNST, TXST, UTST, VTST, VAST, WAST,
        WVST, WIST, WYST
    }

    /// <summary>The state submission categories.</summary>
    [Serializable]
    [XmlType(Namespace = "http://www.irs.gov/efile")]
    public enum SubmissionCategoryType
    {
        [XmlEnum("IND")] IND,
        [XmlEnum("PART")] PART,
        [XmlEnum("CORP")] CORP,
        [XmlEnum("EO")] EO,
        [XmlEnum("ETEC")] ETEC,
        /// <summary>The name TwEfile compares with; the same value as IND.</summary>
        Individual = IND
    }

    /// <summary>The names of the identifying items (Items/ItemsElementName) of a state manifest.</summary>
    [Serializable]
    [XmlType(Namespace = "http://www.irs.gov/efile", IncludeInSchema = false)]
    public enum ItemsChoiceType
    {
        PrimarySSN,
        PrimaryNameControlTxt,
        SpouseSSN,
        SpouseNameControl,
        FederalEIN,
        BusinessNameControlTxt
    }

    /// <summary>The type of a package in the e-file configuration: an original return or one of
    /// the other package types.</summary>
    public static class ePackageType
    {
        /// <summary>The original package, whose template names carry no package character.</summary>
        public const EfilePackageType Original = EfilePackageType.individual;
    }

    /// <summary>The state submission manifest.</summary>
    [Serializable]
    [XmlType(Namespace = "http://www.irs.gov/efile")]
    [XmlRoot("StateSubmissionManifest", Namespace = "http://www.irs.gov/efile", IsNullable = false)]
    public class StateSubmissionManifest
    {
        public string SubmissionId { get; set; }

        public string EFIN { get; set; }

        public string TaxYr { get; set; }

        public GovernmentCodeType GovernmentCd { get; set; }

        public string StateSubmissionTyp { get; set; }

        public SubmissionCategoryType SubmissionCategoryCd { get; set; }

        [XmlElement("TaxPeriodBeginDt", DataType = "date")]
        public DateTime TaxPeriodBeginDt { get; set; }

        [XmlElement("TaxPeriodEndDt", DataType = "date")]
        public DateTime TaxPeriodEndDt { get; set; }

        public string TempId { get; set; }

        [XmlElement("BusinessNameControlTxt", typeof(string))]
        [XmlElement("FederalEIN", typeof(string))]
        [XmlElement("PrimaryNameControlTxt", typeof(string))]
        [XmlElement("PrimarySSN", typeof(string))]
        [XmlElement("SpouseNameControl", typeof(string))]
        [XmlElement("SpouseSSN", typeof(string))]
        [XmlChoiceIdentifier("ItemsElementName")]
        public string[] Items { get; set; }

        [XmlElement("ItemsElementName")]
        [XmlIgnore]
        public ItemsChoiceType[] ItemsElementName { get; set; }

        public string IRSSubmissionId { get; set; }

        public string StateSchemaVersionNum { get; set; }
    }
}
