/*
 * Copies a corporate return's headline income, tax and deduction figures from the signature form
 * into the return header metadata, after the generic updater has filled the contact, date,
 * extension and billing fields. The base call returns the same metadata object it was given, so
 * writes through metadata here land in the object this method returns. Because the class restates
 * IMetadataUpdater, calls made through that interface reach this method and not the hidden base
 * one. The resolver's callers make those interface calls.
 */
using Sollavo.Core.Diagnostics;
using Sollavo.Core.Metadata;
using Sollavo.Core.Values;
using Sollavo.Runtime.Forms;
using Sollavo.Runtime.Structure.Forms;
using Sollavo.Runtime.Structure.Forms.Client;
using Sollavo.Taxes.Structure.Forms.Masters;

namespace Sollavo.Taxes.Structure.Forms.Returns.PropertyUpdaters
{
    public class CorperateMetadataUpdater : GenericMetadataUpdater, IMetadataUpdater
    {
        public IMetadata UpdateFormDescriptorProperties(IMetadata metadata, IFormset formset)
        {
            var metaData = base.UpdateFormDescriptorProperties(metadata, formset);
            // The signature form is looked up again because the base reads it too but does not
            // hand it back.
            var signatureForm = formset.GetSignatureForm().Value;

            // Without a signature form, only the generic fields are updated, and the keys below
            // keep whatever values they already held.
            if (signatureForm == null) return metaData;

            //#Signature

            metadata[ReturnHeaderMetadata.Company] = signatureForm.GetCellByName("Name").ValueAsString();
            // Each numeric cell defaults to 0 when it yields no decimal, so a blank TaxableInc
            // stores 0 rather than clearing the key. Every call rewrites all of these keys.
            metadata[ReturnHeaderMetadata.TaxableIncome] = signatureForm.GetCellByName("TaxableInc").ValueAsDecimal() ?? 0;
            metadata[ReturnHeaderMetadata.TotalTax] = signatureForm.GetCellByName("TaxTotTax").ValueAsDecimal() ?? 0;
            metadata[ReturnHeaderMetadata.TaxRefund] = signatureForm.GetCellByName("TaxOver").ValueAsDecimal() ?? 0;
            metadata[ReturnHeaderMetadata.TaxOwed] = signatureForm.GetCellByName("TaxDue").ValueAsDecimal() ?? 0;
            // TaxBracket is the only figure read as a double; the others are decimals.
            metadata[ReturnHeaderMetadata.TaxBracket] = signatureForm.GetCellByName("TaxBrack").ValueAsDouble() ?? 0;
            // The Inc-prefixed cells fill the income keys through TotalIncome, and the
            // Ded-prefixed cells fill the deduction keys after them.
            metadata[ReturnHeaderMetadata.NetSales] = signatureForm.GetCellByName("IncSalesBal").ValueAsDecimal() ?? 0;
            metadata[ReturnHeaderMetadata.CostOfGoodsSold] = signatureForm.GetCellByName("IncCostGood").ValueAsDecimal() ?? 0;
            metadata[ReturnHeaderMetadata.GrossIncome] = signatureForm.GetCellByName("IncGross").ValueAsDecimal() ?? 0;
            metadata[ReturnHeaderMetadata.Interest] = signatureForm.GetCellByName("IncInterest").ValueAsDecimal() ?? 0;
            metadata[ReturnHeaderMetadata.Dividends] = signatureForm.GetCellByName("IncDividend").ValueAsDecimal() ?? 0;
            metadata[ReturnHeaderMetadata.CapitalGains] = signatureForm.GetCellByName("IncCapGain").ValueAsDecimal() ?? 0;
            metadata[ReturnHeaderMetadata.Rents] = signatureForm.GetCellByName("IncRent").ValueAsDecimal() ?? 0;
            metadata[ReturnHeaderMetadata.Royalties] = signatureForm.GetCellByName("IncRoyal").ValueAsDecimal() ?? 0;
            metadata[ReturnHeaderMetadata.Form4797] = signatureForm.GetCellByName("IncF4797").ValueAsDecimal() ?? 0;
            metadata[ReturnHeaderMetadata.OtherIncome] = signatureForm.GetCellByName("IncOther").ValueAsDecimal() ?? 0;
            metadata[ReturnHeaderMetadata.TotalIncome] = signatureForm.GetCellByName("IncTotal").ValueAsDecimal() ?? 0;
            metadata[ReturnHeaderMetadata.OfficersCompensation] = signatureForm.GetCellByName("DedCompOff").ValueAsDecimal() ?? 0;
            metadata[ReturnHeaderMetadata.Salaries] = signatureForm.GetCellByName("DedWagesBal").ValueAsDecimal() ?? 0;
            metadata[ReturnHeaderMetadata.Repairs] = signatureForm.GetCellByName("DedRepairs").ValueAsDecimal() ?? 0;
            metadata[ReturnHeaderMetadata.BadDebts] = signatureForm.GetCellByName("DedBadDebts").ValueAsDecimal() ?? 0;
            // Deduction-side rent, taxes and interest go to Rents2, Taxes2 and Interest2. This
            // keeps them from overwriting the income-side Rents and Interest written above.
            metadata[ReturnHeaderMetadata.Rents2] = signatureForm.GetCellByName("DedRent").ValueAsDecimal() ?? 0;
            metadata[ReturnHeaderMetadata.Taxes2] = signatureForm.GetCellByName("DedTaxes").ValueAsDecimal() ?? 0;
            metadata[ReturnHeaderMetadata.Interest2] = signatureForm.GetCellByName("DedInterest").ValueAsDecimal() ?? 0;
            metadata[ReturnHeaderMetadata.CharitableContributions] = signatureForm.GetCellByName("DedContrib").ValueAsDecimal() ?? 0;
            metadata[ReturnHeaderMetadata.Depreciation] = signatureForm.GetCellByName("DedDeprec").ValueAsDecimal() ?? 0;
            metadata[ReturnHeaderMetadata.Depletion] = signatureForm.GetCellByName("DedDepletion").ValueAsDecimal() ?? 0;
            metadata[ReturnHeaderMetadata.Advertising] = signatureForm.GetCellByName("DedAdvert").ValueAsDecimal() ?? 0;
            metadata[ReturnHeaderMetadata.Pension] = signatureForm.GetCellByName("DedRetire").ValueAsDecimal() ?? 0;
            metadata[ReturnHeaderMetadata.EmployeeBenefit] = signatureForm.GetCellByName("DedEmployBene").ValueAsDecimal() ?? 0;
            metadata[ReturnHeaderMetadata.OtherDeductions] = signatureForm.GetCellByName("DedOther").ValueAsDecimal() ?? 0;
            // DedTotal is stored as the form reports it, not summed from the deduction keys above.
            metadata[ReturnHeaderMetadata.TotalDeductions3] = signatureForm.GetCellByName("DedTotal").ValueAsDecimal() ?? 0;

            return metaData;
        }
    }
}
