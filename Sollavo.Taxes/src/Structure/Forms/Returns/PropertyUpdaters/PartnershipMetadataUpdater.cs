/*
 * Extends the generic metadata update for partnership returns by copying the company name, income
 * lines and deduction lines from the signature form into return-header metadata. The base update
 * runs first, and without a signature form its result comes back with no cell values copied. Empty
 * amount cells are stored as 0. Deduction-side rents, taxes and interest go to the numbered keys
 * Rents2, Taxes2 and Interest2, so they never overwrite the income-side Rents and Interest.
 */
using Sollavo.Core.Extensions;
using Sollavo.Core.Metadata;
using Sollavo.Runtime.Forms;
using Sollavo.Runtime.Structure.Forms;

namespace Sollavo.Taxes.Structure.Forms.Returns.PropertyUpdaters
{
    public class PartnershipMetadataUpdater: GenericMetadataUpdater, IMetadataUpdater
    {
        /// <summary>
        /// Because it is declared with new, a call through a GenericMetadataUpdater-typed reference
        /// runs the base version, not this one. Values go into the metadata argument, and the
        /// returned object is the base call's result.
        /// </summary>
        public new IMetadata UpdateFormDescriptorProperties(IMetadata metadata, IFormset formset)
        {
            IMetadata updatedMetadata = base.UpdateFormDescriptorProperties(metadata, formset);
            IForm signatureForm = formset.GetSignatureForm().Value;

            if (signatureForm == null)
            {
                return updatedMetadata;
            }

            metadata[ReturnHeaderMetadata.Company] = signatureForm.GetCellByName("Name").ValueAsString(true);
            metadata[ReturnHeaderMetadata.TaxableIncome] = signatureForm.GetCellByName("TaxableInc").ValueAsDecimal() ?? 0;
            metadata[ReturnHeaderMetadata.NetSales] = signatureForm.GetCellByName("IncSalesBal").ValueAsDecimal() ?? 0;
            metadata[ReturnHeaderMetadata.CostOfGoodsSold] = signatureForm.GetCellByName("IncCostGood").ValueAsDecimal() ?? 0;
            metadata[ReturnHeaderMetadata.GrossIncome] = signatureForm.GetCellByName("IncGross").ValueAsDecimal() ?? 0;
            // Interest comes from the "ShareInterest" cell rather than an "Inc"-named cell like
            // the neighbouring income lines.
            metadata[ReturnHeaderMetadata.Interest] = signatureForm.GetCellByName("ShareInterest").ValueAsDecimal() ?? 0;
            metadata[ReturnHeaderMetadata.Dividends] = signatureForm.GetCellByName("IncDividend").ValueAsDecimal() ?? 0;
            metadata[ReturnHeaderMetadata.CapitalGains] = signatureForm.GetCellByName("IncCapGain").ValueAsDecimal() ?? 0;
            metadata[ReturnHeaderMetadata.Rents] = signatureForm.GetCellByName("IncRent").ValueAsDecimal() ?? 0;
            metadata[ReturnHeaderMetadata.Royalties] = signatureForm.GetCellByName("IncRoyal").ValueAsDecimal() ?? 0;
            metadata[ReturnHeaderMetadata.Farm] = signatureForm.GetCellByName("IncFarm").ValueAsDecimal() ?? 0;
            metadata[ReturnHeaderMetadata.Form4797] = signatureForm.GetCellByName("IncF4797").ValueAsDecimal() ?? 0;
            metadata[ReturnHeaderMetadata.OtherIncome] = signatureForm.GetCellByName("IncOther").ValueAsDecimal() ?? 0;
            metadata[ReturnHeaderMetadata.TotalIncome] = signatureForm.GetCellByName("IncTotal").ValueAsDecimal() ?? 0;

            // Deduction lines start here. Their total goes to TotalDeductions3, which is kept
            // apart from the TotalDeductions and TotalDeductions2 keys the individual updater
            // fills.
            metadata[ReturnHeaderMetadata.Salaries] = signatureForm.GetCellByName("DedWagesBal").ValueAsDecimal() ?? 0;
            metadata[ReturnHeaderMetadata.Repairs] = signatureForm.GetCellByName("DedRepairs").ValueAsDecimal() ?? 0;
            metadata[ReturnHeaderMetadata.BadDebts] = signatureForm.GetCellByName("DedBadDebts").ValueAsDecimal() ?? 0;
            metadata[ReturnHeaderMetadata.Rents2] = signatureForm.GetCellByName("DedRent").ValueAsDecimal() ?? 0;
            metadata[ReturnHeaderMetadata.Taxes2] = signatureForm.GetCellByName("DedTaxes").ValueAsDecimal() ?? 0;
            metadata[ReturnHeaderMetadata.Interest2] = signatureForm.GetCellByName("DedInterest").ValueAsDecimal() ?? 0;
            metadata[ReturnHeaderMetadata.CharitableContributions] = signatureForm.GetCellByName("DedContrib").ValueAsDecimal() ?? 0;
            metadata[ReturnHeaderMetadata.Depreciation] = signatureForm.GetCellByName("DedDeprec").ValueAsDecimal() ?? 0;
            metadata[ReturnHeaderMetadata.Depletion] = signatureForm.GetCellByName("DedDepletion").ValueAsDecimal() ?? 0;
            metadata[ReturnHeaderMetadata.Pension] = signatureForm.GetCellByName("DedRetire").ValueAsDecimal() ?? 0;
            metadata[ReturnHeaderMetadata.EmployeeBenefit] = signatureForm.GetCellByName("DedEmployBene").ValueAsDecimal() ?? 0;
            metadata[ReturnHeaderMetadata.OtherDeductions] = signatureForm.GetCellByName("DedOther").ValueAsDecimal() ?? 0;
            metadata[ReturnHeaderMetadata.TotalDeductions3] = signatureForm.GetCellByName("DedTotal").ValueAsDecimal() ?? 0;

            return updatedMetadata;
        }
    }
}
