using System;
using System.Runtime.InteropServices;
using Sollavo.Taxes.ElectronicFiling.Proxy;

namespace Sollavo.Taxes.ElectronicFiling
{
    /// <summary>
    /// View over the Efile Entity for California specific logic
    /// </summary>
    [ClassInterface(ClassInterfaceType.AutoDual)]
    [Guid("55E372EE-C41F-4B4B-8236-2D17B7867BAD")]
    [Serializable]
    [ComVisible(true)]
    public class CAEfile : IEfile
    {
        public string SubmissionId { get; set; }

        public string IRSSubmissionId { get; set; }

        /// <summary>
        /// Efile Access Number
        /// </summary>
        public string Efin { get; set; }

        /// <summary>
        /// These three properties use the CAIndividual proxy types, which are distinct from the
        /// CABusiness types of the same name.
        /// </summary>
        public CAIndividual.CAGovernmentCodeType GovernmentCode { get; set; }

        public CAIndividual.CASubmissionType SubmissionType { get; set; }

        public string TaxYear { get; set; }

        public CAIndividual.CASubmissionCategoryType SubmissionCategoryType { get; set; }

        public string CaBusinessEntityId { get; set; }

        public string PrimaryNameControl { get; set; }

        public string SpouseNameControl { get; set; }

        public string SpouseSSN { get; set; }

        public string SubmissionManifestVersion { get; set; }

        public string IrsSchemaVersion { get; set; }

        /// <summary>
        /// Unique identifier of the Efile record
        /// </summary>
        public Guid Id { get; set; }

        /// <summary>
        /// Client TIN
        /// </summary>
        public string Tin { get; set; }

        /// <summary>
        /// Package Id mapped to the Package table
        /// </summary>
        public string Package { get; set; }

        /// <summary>
        /// Five character federal agency Id
        /// </summary>
        public string AgencyId { get; set; }

        /// <summary>
        /// Two character state agency id
        /// </summary>
        public string StateId { get; set; }

        public EFileAgencyTarget AgencyTarget { get; set; }

        /// <summary>
        /// If not empty or null, indicates a manual extension submission
        /// </summary>
        public string ExtensionType { get; set; }

        /// <summary>
        /// cbPartnership analog. Indicates the type of form. ie: 1065, 565.
        /// </summary>
        public string ReturnKind { get; set; }

        /// <summary>
        /// Data holds the payload bytes as assigned; it is not copied.
        /// </summary>
        public byte[] Data { get; set; }
        public DateTime Created { get; set; }

        public string ReturnTimeStamp { get; set; }

        public bool IsAmended { get; set; }
    }
}
