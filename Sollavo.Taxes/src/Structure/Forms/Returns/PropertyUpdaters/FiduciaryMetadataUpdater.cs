/*
 * Copies a fiduciary return's income, tax and deduction figures from the signature form into the
 * header metadata, after the generic contact, date, extension and billing fields are set. The base
 * call returns the same metadata instance, so writes through metadata show up in the returned
 * metaData. Restating IMetadataUpdater lets interface callers reach this method.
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
    public class FiduciaryMetadataUpdater : GenericMetadataUpdater, IMetadataUpdater
    {
        public IMetadata UpdateFormDescriptorProperties(IMetadata metadata, IFormset formset)
        {
           var metaData = base.UpdateFormDescriptorProperties(metadata, formset);
           var signatureForm = formset.GetSignatureForm().Value;

            // With no signature form, only the generic fields are updated.
            if (signatureForm == null) return metaData;

            //#Signature

            metadata[ReturnHeaderMetadata.Company] = signatureForm.GetCellByName("Name").ValueAsString();
            // Blank numeric cells store 0. TaxBrack is read as a double and the rest as decimals.
            metadata[ReturnHeaderMetadata.TaxableIncome] = signatureForm.GetCellByName("TaxableInc").ValueAsDecimal() ?? 0;
            metadata[ReturnHeaderMetadata.TotalTax] = signatureForm.GetCellByName("TaxTotTax").ValueAsDecimal() ?? 0;
            metadata[ReturnHeaderMetadata.TaxRefund] = signatureForm.GetCellByName("TaxOver").ValueAsDecimal() ?? 0;
            metadata[ReturnHeaderMetadata.TaxOwed] = signatureForm.GetCellByName("TaxDue").ValueAsDecimal() ?? 0;
            metadata[ReturnHeaderMetadata.TaxBracket] = signatureForm.GetCellByName("TaxBrack").ValueAsDouble() ?? 0;
            metadata[ReturnHeaderMetadata.Interest] = signatureForm.GetCellByName("IncInterest").ValueAsDecimal() ?? 0;
            metadata[ReturnHeaderMetadata.Dividends] = signatureForm.GetCellByName("IncDividend").ValueAsDecimal() ?? 0;
            // Business and Farm income are written here. The corporate updater does not write
            // them; it records sales, cost of goods and per-category deductions instead.
            metadata[ReturnHeaderMetadata.Business] = signatureForm.GetCellByName("IncBus").ValueAsDecimal() ?? 0;
            metadata[ReturnHeaderMetadata.CapitalGains] = signatureForm.GetCellByName("IncCapGain").ValueAsDecimal() ?? 0;
            metadata[ReturnHeaderMetadata.Rents] = signatureForm.GetCellByName("IncRent").ValueAsDecimal() ?? 0;
            metadata[ReturnHeaderMetadata.Farm] = signatureForm.GetCellByName("IncFarm").ValueAsDecimal() ?? 0;
            metadata[ReturnHeaderMetadata.Form4797] = signatureForm.GetCellByName("IncF4797").ValueAsDecimal() ?? 0;
            metadata[ReturnHeaderMetadata.OtherIncome] = signatureForm.GetCellByName("IncOther").ValueAsDecimal() ?? 0;
            metadata[ReturnHeaderMetadata.TotalIncome] = signatureForm.GetCellByName("IncTotal").ValueAsDecimal() ?? 0;
            // Only taxes, interest and contributions are broken out on the deduction side. They
            // use the Taxes2 and Interest2 keys, which stay apart from the income-side Interest.
            metadata[ReturnHeaderMetadata.Taxes2] = signatureForm.GetCellByName("DedTaxes").ValueAsDecimal() ?? 0;
            metadata[ReturnHeaderMetadata.Interest2] = signatureForm.GetCellByName("DedInterest").ValueAsDecimal() ?? 0;
            metadata[ReturnHeaderMetadata.CharitableContributions] = signatureForm.GetCellByName("DedContrib").ValueAsDecimal() ?? 0;
            metadata[ReturnHeaderMetadata.TotalDeductions3] = signatureForm.GetCellByName("DedTotal").ValueAsDecimal() ?? 0;

            return metaData;
        }
    }
}
