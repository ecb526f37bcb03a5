using System;
using System.Runtime.InteropServices;
using Sollavo.Taxes.ElectronicFiling.Proxy;

namespace Sollavo.Taxes.ElectronicFiling
{
    [ClassInterface(ClassInterfaceType.AutoDual)]
    [Guid("066E1EEF-98B1-4628-9FB8-2639C37E8B74")]
    [Serializable]
    [ComVisible(true)]
    public class CABusinessEfile : ICABusinessEfile, IEfile
    {
        /// <summary>
        /// Efile Access Number
        /// </summary>
        public string EFIN { get; set; }

        /// <summary>
        /// GovernmentCode, SubmissionType and SubmissionCategory use the CABusiness proxy types,
        /// unlike CAEfile, which uses CAIndividual.
        /// </summary>
        public CABusiness.CAGovernmentCodeType GovernmentCode { get; set; }

        public CABusiness.CASubmissionType SubmissionType { get; set; }

        public string TaxYear { get; set; }

        public CABusiness.CASubmissionCategoryType SubmissionCategory { get; set; }

        public string CABusinessEntityId { get; set; }

        public string NameControl { get; set; }

        public string submissionManifestVersion { get; set; }

        public string importedIrsSchemaVersion { get; set; }

        /// <summary>
        /// Unique Id of the Efile record - a.k.a. Submission Id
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
        /// Four character federal agency Id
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

        public string SubmissionId { get; set; }

        public string IRSSubmissionId { get; set; }

        public string ReturnTimeStamp { get; set; }

        public bool IsAmended { get; set; }
    }
}
