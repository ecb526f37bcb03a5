/*
 * Shared COM-visible contracts for attachments, efiles and the settings a package is built from;
 * packagers and their host take and return these types. The enum members carry no explicit values,
 * so they are numbered from zero in declaration order. Those numbers are what COM clients and
 * serialized data see, so inserting or reordering members changes them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Xml.Xsl;
using Sollavo.Taxes.ElectronicFiling.Proxy;

namespace Sollavo.Taxes
{
    ///<summary>Defines the methods, properties and events that are exposed to COM</summary>
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    [Guid("DB034EC6-CD9C-3BBA-BDF5-E42AFBBFC1A1"), ComVisible(true)]
    public interface IBinaryAttachmentCollection : IEnumerable<IBinaryAttachment>, System.Collections.IEnumerable
    {
        /// <summary>
        /// IDispatch interfaces are late-bound for COM callers, so the member names are the
        /// contract: renaming one breaks script callers even though .NET code may still compile.
        /// </summary>
        IBinaryAttachment this[Int32 index] { get; set; }
        Int32 Count { get; }
        void Add(IBinaryAttachment binaryAttachment);
        Int32 IndexOf(IBinaryAttachment value);
        void Insert(Int32 index, IBinaryAttachment value);
        void Remove(IBinaryAttachment value);
        Boolean Contains(IBinaryAttachment value);
    }
}


namespace Sollavo.Taxes
{
    ///<summary>Defines the methods, properties and events that are exposed to COM</summary>
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    [Guid("E8EFD083-3E4E-34C4-8EC5-5C534400C7C7"), ComVisible(true)]
    public interface IBinaryAttachment
    {
        string DocumentName { get; }
        string DocumentType { get; }
        string Description { get; }
        string AttachmentLocation { get; }
        /// <summary>
        /// Data is the only settable member, so the describing strings are fixed by whatever
        /// creates the attachment.
        /// </summary>
        byte[] Data { get; set; }
    }
}


namespace Sollavo.Taxes.ElectronicFiling
{
    /// <summary>
    /// Represents the agencies that the submission should be target to. 
    /// </summary>
    [Guid("6C2CB4FF-52F6-4d12-8674-9A5709930C72")]
    [ComVisibleAttribute(true)]
    [Serializable()]
    public enum EFileAgencyTarget
    {
        /// <summary>
        /// None is 0 and City is 7, so default(EFileAgencyTarget) is None.
        /// </summary>
        None, Federal, FederalState, FederalStateOnly, StandAloneState, FederalMef, StateMef, City
    }
}


namespace Sollavo.Taxes.ElectronicFiling
{
    [Guid("2E3B4B89-5388-4453-97C1-9648A7BBE012")]
    [ComVisibleAttribute(true)]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface ICABusinessEfile : IEfile
    {
        string EFIN { get; set; }
        Proxy.CABusiness.CAGovernmentCodeType GovernmentCode { get; set; }
        Proxy.CABusiness.CASubmissionType SubmissionType { get; set; }
        string TaxYear { get; set; }
        Proxy.CABusiness.CASubmissionCategoryType SubmissionCategory { get; set; }
        string CABusinessEntityId { get; set; }
        string NameControl { get; set; }
        /// <summary>
        /// This redeclares IEfile's get-only IRSSubmissionId with a setter and hides the base
        /// member. One public property satisfies both, but explicit implementations can return
        /// different values through each interface.
        /// </summary>
        string IRSSubmissionId { get; set; }
        string submissionManifestVersion { get; set; }
        string importedIrsSchemaVersion { get; set; }
    }
}


namespace Sollavo.Taxes.ElectronicFiling
{
    [ComVisible(true)]
    [Guid("4DD1C5B4-FBFB-43AF-8D7C-607084E0C68A")]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface ITwEfile : IEfile
    {
        string Efin { get; set; }
        GovernmentCodeType GovernmentCd { get; set; }
        string TaxYr { get; set; }
        /// <summary>
        /// SubmissionId and IRSSubmissionId hide IEfile's getters in the same way to add setters.
        /// </summary>
        string SubmissionId { get; set; }
        IRSSubmissionManifestFederalSubmissionTypeCd FederalSubmissionTypeCd { get; set; }
        DateTime TaxPeriodBeginDt { get; set; }
        DateTime TaxPeriodEndDt { get; set; }
        string StateSubmissionTyp { get; set; }
        /// <summary>
        /// Hidden from COM, so COM clients reach only StateSubmissionTyp while .NET callers see
        /// both properties.
        /// </summary>
        [ComVisible(false)] string StateSubmissionType { get; set; }
        SubmissionCategoryType SubmissionCategoryCd { get; set; }
        string[] Items { get; set; }
        ItemsChoiceType[] ItemsElementName { get; set; }
        string FederalEIN { get; set; }
        string BusinessNameControlTxt { get; set; }
        string PrimarySSN { get; set; }
        string PrimaryNameControlTxt { get; set; }
        string SpouseSSN { get; set; }
        string SpouseNameControlTxt { get; set; }
        string TempId { get; set; }
        string IRSSubmissionId { get; set; }
        string StateSchemaVersionNum { get; set; }
        bool StateRequiresFederalCopy { get; set; }
        Byte[] FederalCopyBytes { get; set; }
        string[] CustomAgencyFields { get; set; }
    }
}


namespace Sollavo.Taxes.ElectronicFiling
{
    [Guid("2DFCC848-056B-3071-B529-DD8032B83EC4")]
    [ComVisibleAttribute(true)]
    public interface IEfile
    {
        Guid Id { get; }
        string Tin { get; }
        string Package { get; }
        string AgencyId { get; }
        string StateId { get; }
        EFileAgencyTarget AgencyTarget { get; }
        string ExtensionType { get; }
        string ReturnKind { get; }
        Byte[] Data { get; }
        DateTime Created { get; }
        string SubmissionId { get; }
        string IRSSubmissionId { get; }
        string ReturnTimeStamp { get; }
        
        bool IsAmended { get; }
    }
}


namespace Sollavo.Taxes.ElectronicFiling
{
    [Guid("F13C7665-EFD5-30B4-823F-47A274D0BAF0")]
    [ComVisibleAttribute(true)]
    public interface ISequenceProvider
    {
        Int64 Current { get; set; }
        void IncrementSequence(Int64 aIncrement);
    }
}


namespace Sollavo.Taxes.ElectronicFiling
{
    /// <summary>
    /// Defines the method signature for parsing the library given File Name String into 
    /// the Enumeration specified File Name Enumeration.
    /// </summary>
    [Guid("D1DCF902-D84B-47DD-A08B-032D1B292322")]
    [ComVisibleAttribute(true)]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface IStateSubmissionCategoryParser
    {
        SubmissionCategoryType ParseStateSubmissionType(string aTypeString);
    }
}


namespace Sollavo.Taxes.ElectronicFiling
{
    [Guid("9C10AC16-47B9-47AF-89EE-94F4CC2994B6")]
    [Serializable()]
    [ComVisibleAttribute(true)]
    public enum EfilePackageType
    { individual, scorp, ccorp, partnership, fiduciary, EmplBenefitR, EstateTax, GiftTax, ExemptOrgR, Misc, none }
}


namespace Sollavo.Taxes
{
    /// <summary>
    /// XmlTransformerHelper writes the classification with ToString into transform file names, so
    /// Individual yields the segment in CA.Individual.Resident.Submission.Manifest.xslt. Renaming a
    /// member changes which XSLT is looked up, and None produces a "None" segment.
    /// </summary>
    public enum PackageClassification { None, Individual, Business, Other }
}


namespace Sollavo.Taxes.ElectronicFiling
{
    [ComVisibleAttribute(true)]
    public enum SubmissionPackagePaths
    {
        /// <summary>
        /// This is the slot passed first to every AddEfile and AddManifest overload. manifest is 0
        /// and so is the default value.
        /// </summary>
        manifest, xml, attachment, irs
    }
}
