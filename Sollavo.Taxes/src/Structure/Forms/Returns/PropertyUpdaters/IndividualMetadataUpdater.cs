/*
 * Extends the generic metadata update for individual returns. It copies names, birth dates, filing
 * status, and income and deduction amounts from the signature form into return-header metadata.
 * The base update runs first, and if the formset has no signature form its result comes back with
 * nothing copied. Empty amount cells are stored as 0 and an empty checkbox as false, so every
 * listed key except the birth dates gets a value whenever a signature form exists.
 */
using System;
using Sollavo.Core.Extensions;
using Sollavo.Core.Metadata;
using Sollavo.Runtime.Forms;
using Sollavo.Runtime.Structure.Forms;

namespace Sollavo.Taxes.Structure.Forms.Returns.PropertyUpdaters
{
    public class IndividualMetadataUpdater: GenericMetadataUpdater, IMetadataUpdater
    {
        /// <summary>
        /// Because it is declared with new, this method hides the base one: a call through a
        /// GenericMetadataUpdater-typed reference runs the base version instead. Cell values are
        /// written into the metadata argument, while the object returned is whatever the base call
        /// produced.
        /// </summary>
        public new IMetadata UpdateFormDescriptorProperties(IMetadata metadata, IFormset formset)
        {
            IMetadata updatedMetadata = base.UpdateFormDescriptorProperties(metadata, formset);
            IForm signatureForm = formset.GetSignatureForm().Value;

            if (signatureForm == null)
            {
                return updatedMetadata;
            }

            metadata[ReturnHeaderMetadata.FirstName] = signatureForm.GetCellByName("FFName").ValueAsString(true);
            metadata[ReturnHeaderMetadata.LastName] = signatureForm.GetCellByName("FLName").ValueAsString(true);
            // A zero date counts as no date, so FilerDob keeps its previous value rather than
            // being set. The helper is called again to get the value for the cast.
            if (GetNullZeroDateTime(signatureForm, "DateFrBrthBox") != null)
            {
                metadata[ReturnHeaderMetadata.FilerDob] =
                (DateTime)GetNullZeroDateTime(signatureForm, "DateFrBrthBox");
            }

            metadata[ReturnHeaderMetadata.SpouseFirstName] = signatureForm.GetCellByName("SFName").ValueAsString(true);
            metadata[ReturnHeaderMetadata.SpouseLastName] = signatureForm.GetCellByName("SLName").ValueAsString(true);
            if (GetNullZeroDateTime(signatureForm, "DateSpBrthBox") != null)
            {
                metadata[ReturnHeaderMetadata.SpouseDob] =
                    (DateTime)GetNullZeroDateTime(signatureForm, "DateSpBrthBox");
            }

            // Status codes 1 to 5 map to filing-status labels. Any other value, for example 0 or
            // 6, is stored as "Not specified".
            switch (signatureForm.GetCellByName("Status").ValueAsInt())
            {
                case 1:
                    metadata[ReturnHeaderMetadata.FilingStatus] = "Single";
                    break;
                case 2:
                    metadata[ReturnHeaderMetadata.FilingStatus] = "Married - Filing Joint Return";
                    break;
                case 3:
                    metadata[ReturnHeaderMetadata.FilingStatus] = "Married - Filing Separate Return";
                    break;
                case 4:
                    metadata[ReturnHeaderMetadata.FilingStatus] = "Head of Household";
                    break;
                case 5:
                    metadata[ReturnHeaderMetadata.FilingStatus] = "Qualifying widow(er)";
                    break;
                default:
                    metadata[ReturnHeaderMetadata.FilingStatus] = "Not specified";
                    break;
            }

            // Each amount falls back to 0 when the cell has no decimal value, so an empty cell and
            // a real zero look the same afterwards.
            metadata[ReturnHeaderMetadata.TaxableIncome] = signatureForm.GetCellByName("TaxableInc").ValueAsDecimal() ?? 0;
            metadata[ReturnHeaderMetadata.AGI] = signatureForm.GetCellByName("AGI").ValueAsDecimal() ?? 0;
            metadata[ReturnHeaderMetadata.IncomeTax] = signatureForm.GetCellByName("TaxTax").ValueAsDecimal() ?? 0;
            metadata[ReturnHeaderMetadata.TotalTax] = signatureForm.GetCellByName("TaxTotTax").ValueAsDecimal() ?? 0;
            metadata[ReturnHeaderMetadata.TaxRefund] = signatureForm.GetCellByName("TaxOver").ValueAsDecimal() ?? 0;
            metadata[ReturnHeaderMetadata.TaxOwed] = signatureForm.GetCellByName("TaxDue").ValueAsDecimal() ?? 0;
            // The bracket is read as a double, unlike the decimal amounts around it.
            metadata[ReturnHeaderMetadata.TaxBracket] = signatureForm.GetCellByName("TaxBrack").ValueAsDouble() ?? 0;
            metadata[ReturnHeaderMetadata.Exemptions] = signatureForm.GetCellByName("TotNoExemp").ValueAsDecimal() ?? 0;
            metadata[ReturnHeaderMetadata.TotalDeductions] = signatureForm.GetCellByName("StandItemDed").ValueAsDecimal() ?? 0;
            // An empty or unreadable checkbox cell counts as false.
            metadata[ReturnHeaderMetadata.Over65] = signatureForm.GetCellByName("OldOrBlind").ValueAsBoolean().GetValueOrDefault();
            metadata[ReturnHeaderMetadata.Wages] = signatureForm.GetCellByName("Wages").ValueAsDecimal() ?? 0;
            metadata[ReturnHeaderMetadata.Interest] = signatureForm.GetCellByName("IncInterest").ValueAsDecimal() ?? 0;
            metadata[ReturnHeaderMetadata.Dividends] = signatureForm.GetCellByName("IncDividend").ValueAsDecimal() ?? 0;
            metadata[ReturnHeaderMetadata.Business] = signatureForm.GetCellByName("IncBus").ValueAsDecimal() ?? 0;
            metadata[ReturnHeaderMetadata.CapitalGains] = signatureForm.GetCellByName("IncCapGain").ValueAsDecimal() ?? 0;
            metadata[ReturnHeaderMetadata.Rents] = signatureForm.GetCellByName("IncRent").ValueAsDecimal() ?? 0;
            // Cell names with a dotted prefix are passed to GetCellByName exactly as written.
            metadata[ReturnHeaderMetadata.Taxes] = signatureForm.GetCellByName("F1040_A.DedTax").ValueAsDecimal() ?? 0;
            metadata[ReturnHeaderMetadata.Farm] = signatureForm.GetCellByName("IncFarm").ValueAsDecimal() ?? 0;
            metadata[ReturnHeaderMetadata.Form4797] = signatureForm.GetCellByName("IncF4797").ValueAsDecimal() ?? 0;
            metadata[ReturnHeaderMetadata.OtherIncome] = signatureForm.GetCellByName("IncOther").ValueAsDecimal() ?? 0;
            metadata[ReturnHeaderMetadata.TotalIncome] = signatureForm.GetCellByName("IncTotal").ValueAsDecimal() ?? 0;

            metadata[ReturnHeaderMetadata.MedicalExpenses] = signatureForm.GetCellByName("F1040_A.DedMed").ValueAsDecimal() ?? 0;
            metadata[ReturnHeaderMetadata.InterestExpenses] = signatureForm.GetCellByName("F1040_A.DedInt").ValueAsDecimal() ?? 0;
            metadata[ReturnHeaderMetadata.Charity] = signatureForm.GetCellByName("F1040_A.DedChar").ValueAsDecimal() ?? 0;
            metadata[ReturnHeaderMetadata.CasualtyAndTheft] = signatureForm.GetCellByName("F1040_A.DedCasu").ValueAsDecimal() ?? 0;
            metadata[ReturnHeaderMetadata.MiscDeductions] = signatureForm.GetCellByName("F1040_A.DedMisc").ValueAsDecimal() ?? 0;
            metadata[ReturnHeaderMetadata.OtherMiscDeductions] = signatureForm.GetCellByName("F1040_A.DedOthr").ValueAsDecimal() ?? 0;
            metadata[ReturnHeaderMetadata.TotalDeductions2] = signatureForm.GetCellByName("F1040_A.DedTot").ValueAsDecimal() ?? 0;
            
            
            return updatedMetadata;
        }

        /// <summary>
        /// Reads a cell as a date and returns null in two cases: when there is no date, and when
        /// the date equals OLE Automation date 0. Callers test the result against null before
        /// writing a birth date.
        /// </summary>
        public DateTime? GetNullZeroDateTime(IForm form, string name)
        {
            var date = form.GetCellByName(name).ValueAsDate();
            if (date != null && date == DateTime.FromOADate(0))
                date = null;
            return date;
        }

    }
}
