using System;
using System.IO;
using System.Runtime.InteropServices;
using Sollavo.Taxes.ElectronicFiling.Proxy;

namespace Sollavo.Taxes.ElectronicFiling
{
    /// <summary>
    /// Efile DTO 
    /// </summary>
    [ComVisible(true)]
    [Guid("24B6397C-B133-4321-9DFA-3ABACA7C7566")]
    [ClassInterface(ClassInterfaceType.AutoDual)]
    public class TwEfile : ITwEfile, IEfile
    {
        /// <summary>
        /// Gets or sets the submission id.
        /// </summary>
        /// <value>The submission id.</value>
        public string SubmissionId { get; set; }

        /// <summary>
        /// Gets or sets the efin.
        /// </summary>
        /// <value>The efin.</value>  
        public string Efin { get; set; }

        // NOTE: Should not be the owner of governmentcd/taxyear or other crap..
        /// <summary>
        /// Gets or sets the govenrment code.
        /// </summary>
        /// <value>The govenrment code.</value>
        public GovernmentCodeType GovernmentCd { get; set; }

        /// <summary>
        /// Gets or sets the tax year.
        /// </summary>
        /// <value>The tax year.</value>
        public string TaxYr { get; set; }

        /// <summary>
        /// Gets or sets the type of the federal form.
        /// </summary>
        /// <value>The type of the federal form.</value>
        public IRSSubmissionManifestFederalSubmissionTypeCd FederalSubmissionTypeCd { get; set; }

        /// <summary>
        /// Gets or sets the tax period begin dt.
        /// </summary>
        /// <value>The tax period begin dt.</value>
        public DateTime TaxPeriodBeginDt { get; set; }

        /// <summary>
        /// Gets or sets the tax period end dt.
        /// </summary>
        /// <value>The tax period end dt.</value>
        public DateTime TaxPeriodEndDt { get; set; }

        /// <summary>
        /// Gets or sets the tin.
        /// </summary>
        /// <value>The tin.</value>
        public string Tin { get; set; }

        /// <summary>
        /// Gets or sets the type of the state form.
        /// </summary>
        /// <value>The type of the state form.</value>
        public string StateSubmissionTyp { get; set; }

        /// <summary>
        /// For legacy TWD anomaly
        /// </summary>
        /// <value></value>
        [ComVisible(false)]
        public string StateSubmissionType
        {
            // This aliases StateSubmissionTyp; both names read and write the same value, and it is
            // hidden from COM.
            get { return StateSubmissionTyp; }
            set { StateSubmissionTyp = value; }
        }

        /// <summary>
        /// Gets or sets the type of the submission category.
        /// </summary>
        /// <value>The type of the submission category.</value>
        public SubmissionCategoryType SubmissionCategoryCd { get; set; }

        /// <summary>
        /// Gets or sets the items.
        /// </summary>
        /// <value>The items.</value>
        public string[] Items { get; set; }

        /// <summary>
        /// Gets or sets the items element name.
        /// </summary>
        /// <value>The items element name.</value>
        public ItemsChoiceType[] ItemsElementName { get; set; }

        /// <summary>
        /// Gets or sets the federal EIN.
        /// </summary>
        /// <value>The federal EIN.</value>
        public string FederalEIN { get; set; }

        /// <summary>
        /// Gets or sets the business name control TXT.
        /// </summary>
        /// <value>The business name control TXT.</value>
        public string BusinessNameControlTxt { get; set; }

        /// <summary>
        /// Gets or sets the primary SSN.
        /// </summary>
        /// <value>The primary SSN.</value>
        public string PrimarySSN { get; set; }

        /// <summary>
        /// Gets or sets the primary name control TXT.
        /// </summary>
        /// <value>The primary name control TXT.</value>
        public string PrimaryNameControlTxt { get; set; }

        /// <summary>
        /// Gets or sets the secondary SSN.
        /// </summary>
        /// <value>The secondary SSN.</value>
        public string SpouseSSN { get; set; }

        /// <summary>
        /// Gets or sets the secondary name control TXT.
        /// </summary>
        /// <value>The secondary name control TXT.</value>
        public string SpouseNameControlTxt { get; set; }

        /// <summary>
        /// Gets or sets the temp id.
        /// </summary>
        /// <value>The temp id.</value>
        public string TempId { get; set; }

        /// <summary>
        /// Gets or sets the IRS submission id.
        /// </summary>
        /// <value>The IRS submission id.</value>
        public string IRSSubmissionId { get; set; }

        /// <summary>
        /// Gets or sets the state schema version num.
        /// </summary>
        /// <value>The state schema version num.</value>
        public string StateSchemaVersionNum { get; set; }

        /// <summary>
        /// Gets or sets the efile unique id.
        /// </summary>
        /// <value>The efile unique id.</value>
        public Guid Id { get; set; }
        #region IEfile Members

        /// <summary>
        /// Gets or sets the data.
        /// </summary>
        /// <value>The data that makes up the Efile.</value>
        public byte[] Data { get; set; }

        /// <summary>
        /// Gets or sets the attachment count.
        /// </summary>
        /// <value>The attachment count.</value>
        public Int32 AttachmentCount { get; set; }

        /// <summary>
        /// Gets or sets the attachment location.
        /// </summary>
        /// <value>The attachment location.</value>
        public string AttachmentLocation { get; set; }

        /// <summary>
        /// Gets or sets the package.
        /// </summary>
        /// <value>The package.</value>
        public string Package { get; set; }

        /// <summary>
        /// Gets or sets the state id.
        /// </summary>
        /// <value>The state id.</value>
        public string AgencyId { get; set; }

        /// <summary>
        /// Gets or sets the state id.  DEPRECATED, USE AGENCYID
        /// </summary>
        /// <value>The state id.</value>
        public string StateId { get; set; }

        /// <summary>
        /// Gets or sets a whether the agency target of the efile.
        /// </summary>
        /// <value>The agency target.</value>
        public EFileAgencyTarget AgencyTarget { get; set; }

        /// <summary>
        /// Gets or sets the type of the taxpayer.
        /// </summary>
        /// <value>The type of the taxpayer.</value>
        public string ExtensionType { get; set; }

        /// <summary>
        /// Gets or sets the type of the Efile.
        /// </summary>
        /// <value>The type of the Efile.</value>
        public string ReturnKind { get; set; }

        /// <summary>
        /// Gets or sets when the efile was created.
        /// </summary>
        /// <value>The create date.</value>
        public DateTime Created { get; set; }

        /// <summary>
        /// Gets or sets the return time stamp.
        /// </summary>
        /// <value>The return time stamp.</value>
        public string ReturnTimeStamp { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is amended.
        /// </summary>
        /// <value><c>true</c> if this instance is amended; otherwise, <c>false</c>.</value>
        public bool IsAmended { get; set; }

        /// <summary>
        /// Gets or sets the efile file name.
        /// </summary>
        /// <value>The name of the efile file.</value>
        public string EfileFileName { get; set; }

        /// <summary>
        /// Gets or sets the federal copy bytes.
        /// </summary>
        /// <value>The federal copy bytes.</value>
        public byte[] FederalCopyBytes { get; set; }

        /// <summary>
        /// Gets or sets the value to false when the state does not require a Federal copy.
        /// </summary>
        /// <value>The state requires federal copy.</value>
        public bool StateRequiresFederalCopy { get; set; }


        /// <summary>
        /// Gets or sets Package type
        /// </summary>
        /// <value></value>
        /// <returns></returns>
        public EfilePackageType PackageType { get; set; }

        /// <summary>
        /// Gets or sets the custom agency fields.
        /// </summary>
        /// <value>The custom agency fields.</value>
        public string[] CustomAgencyFields { get; set; }

        /// <summary>
        /// Gets or sets the type of the state form.
        /// </summary>
        /// <value>The type of the state form.</value>
        public Proxy.CAIndividual.CASubmissionCategoryType CAIndividualSubmissionCategory { get; set; }

        /// <summary>
        /// Gets or sets the type of the state form.
        /// </summary>
        /// <value>The type of the state form.</value>
        public Proxy.CAIndividual.CASubmissionType CAIndividualSubmissionType { get; set; }

        /// <summary>
        /// Gets or sets the govenrment code.
        /// </summary>
        /// <value>The govenrment code.</value>


        public Proxy.CAIndividual.CAGovernmentCodeType CAIndividualGovernmentCode { get; set; }

        /// <summary>
        /// Gets or sets the tax year.
        /// </summary>
        /// <value>The tax year.</value>
        public string TaxYear { get; set; }

        /// <summary>
        /// Gets or sets the govenrment code.
        /// </summary>
        /// <value>The govenrment code.</value>
        public Proxy.CABusiness.CAGovernmentCodeType CABusinessGovernmentCode { get; set; }

        /// <summary>
        /// Gets or sets the type of the state form.
        /// </summary>
        /// <value>The type of the state form.</value>
        public Proxy.CABusiness.CASubmissionType CABusinessSubmissionType { get; set; }

        /// <summary>
        /// Gets or sets the type of the submission category.
        /// </summary>
        /// <value>The type of the submission category.</value>
        public Proxy.CABusiness.CASubmissionCategoryType CABusinessSubmissionCategory { get; set; }

        /// <summary>
        /// Gets or sets the manifest schema version.
        /// </summary>
        /// <value>The manifest schema version.</value>
        public string submissionManifestVersion { get; set; }

        /// <summary>
        /// Gets or sets the imported IRS schema version.
        /// </summary>
        /// <value>The imported IRS schema version.</value>
        public string importedIrsSchemaVersion { get; set; }

        /// <summary>
        /// Gets or sets the efile CA business entity id.
        /// </summary>
        /// <value>The efile CA business entity id.</value>
        public string CABusinessEntityId { get; set; }

        /// <summary>
        /// Adds the choice items for the state to the manifest.
        /// </summary>
        public void AddStateChoiceItemElements()
        {
            // The dictionary rejects duplicate keys, so each choice item appears at most once.
            var choiceItems = new System.Collections.Generic.Dictionary<ItemsChoiceType, string>();

            // Check the submission type.
            if (this.SubmissionCategoryCd == SubmissionCategoryType.Individual)
            {
                choiceItems.Add(ItemsChoiceType.PrimarySSN, this.PrimarySSN);
                choiceItems.Add(ItemsChoiceType.PrimaryNameControlTxt, this.PrimaryNameControlTxt);
                // Spouse items are added only when a spouse SSN is present; an empty spouse name
                // control is still added alongside it.
                if (!string.IsNullOrEmpty(SpouseSSN))
                {
                    choiceItems.Add(ItemsChoiceType.SpouseSSN, this.SpouseSSN);
                    choiceItems.Add(ItemsChoiceType.SpouseNameControl, this.SpouseNameControlTxt);
                }
            }
            else
            {
                choiceItems.Add(ItemsChoiceType.FederalEIN, this.FederalEIN);              
                choiceItems.Add(ItemsChoiceType.BusinessNameControlTxt, this.BusinessNameControlTxt);
            }

            // Individual returns add at least two items and any other category adds two, so this
            // condition always holds.
            if (choiceItems.Count >= 1 /* if atleast one choice item is applicable*/)
            {
                this.Items = new string[choiceItems.Count];
                this.ItemsElementName = new ItemsChoiceType[choiceItems.Count];

                int count = 0;
                foreach (var choice in choiceItems)
                {
                    // Items and ItemsElementName are parallel arrays, and each name at an index
                    // labels the value at the same index.
                    this.ItemsElementName[count] = choice.Key;

                    this.Items[count] = choice.Value;

                    count++;
                }
            }
        }

        #endregion

        /// <summary>
        /// Gets the state required federal efile.
        /// </summary>
        /// <param name="filePath">The file path.</param>
        public void GetStateRequiredFederalEfile(string filePath)
        {
            if (string.IsNullOrEmpty(filePath))
            {
                throw new ArgumentNullException("filePath");
            }

            FederalCopyBytes = null;
            // The name pattern is built as "E", then the fourth character of the tax year, the TIN, the
            // first letter of the package and "US*.EFL"; for example "2023" gives "3". A tax year
            // shorter than four characters throws. The first file matching the pattern is opened.
            var namePattern = filePath + "E" + TaxYr[3] + Tin + Package[0] + "US*.EFL";
            var matches = Directory.GetFiles(Path.GetDirectoryName(namePattern), Path.GetFileName(namePattern));
            if (matches.Length == 0)
            {
                throw new FileNotFoundException("Federal efile not found.", namePattern);
            }

            using (var fileStream = new FileStream(matches[0], FileMode.Open))
            {
                fileStream.Position = 0;
                var packageArray = new byte[fileStream.Length];
                // A single Read call may return fewer bytes than the file length, and the count it
                // returns is not checked.
                fileStream.Read(packageArray, 0, packageArray.Length);
                FederalCopyBytes = packageArray;
            }
        }


        /// <summary>
        /// Gets the type of the submission from the file..
        /// </summary>
        /// <param name="efileFileName">Name of the efile file.</param>
        /// <returns>The submission type</returns>
        public IRSSubmissionManifestFederalSubmissionTypeCd TryGetFederalSubmissionTypeFromEfile(string efileFileName)
        {
            return SubmissionManifestEfileTypeHelper.GetSubmissionTypeFromEfile(efileFileName);
        }
    }
}
