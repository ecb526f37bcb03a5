/*
 * Fills the general return header metadata: created and modified times, a map from extension forms
 * to amounts due, and contact, address and preparer details from the signature form. When a
 * billing form exists, it also fills the billing figures. UpdateFormDescriptorProperties writes
 * into the metadata it is given and returns that same object, with the private helpers computing
 * values from the formset or writing further keys. Subclasses call it first and then add their own
 * figures.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Sollavo.Core.Diagnostics;
using Sollavo.Core.Metadata;
using Sollavo.Core.Values;
using Sollavo.Runtime.Forms;
using Sollavo.Runtime.Structure.Forms;
using Sollavo.Runtime.Structure.Forms.Client;
using Sollavo.Taxes.Structure.Forms.Masters;

namespace Sollavo.Taxes.Structure.Forms.Returns.PropertyUpdaters
{
    public class GenericMetadataUpdater : IMetadataUpdater
    {
        public const string ExtensionFormCell = "ExtForm";
        private static readonly ILog Logger = LogFactory.Create(LogTypes.Tax);

        public IMetadata UpdateFormDescriptorProperties(IMetadata metadata, IFormset formset)
        {
            // Created is stamped only on the first call, while Modified is refreshed on every
            // call.
            if (!metadata.HasValue(ReturnHeaderMetadata.Created))
            {
                metadata[ReturnHeaderMetadata.Created] = DateTime.Now;
            }
            metadata[ReturnHeaderMetadata.Modified] = DateTime.Now;

            var signatureForm = formset.GetSignatureForm().Value;

            var extensions = GetExtensionFormsAndAmmounts(formset);
            if (extensions != null)
            {
                // The helper always returns a dictionary, so ExtensionForms is rewritten on every
                // call. It is an empty map when no form names an extension.
                var variantValuesForExtensions = extensions.ToDictionary(pair => pair.Key, pair => Variant.Create(pair.Value));
                metadata.SetValue(FormsetMetadata.ExtensionForms, variantValuesForExtensions.ToVariant());
            }

            if (signatureForm != null)
            {

                //#Signature
                var phoneNumber = (signatureForm.GetCellByName("PhoneDay") ??
                                  signatureForm.GetCellByName("PhoneHome") ??
                                  signatureForm.GetCellByName("Telephone")).ValueAsString();

                // The number comes from the first of PhoneDay, PhoneHome and Telephone that exists
                // as a cell, not the first that holds a value. An empty PhoneDay therefore hides a
                // filled PhoneHome, and an empty number leaves the stored Telephone unchanged.
                if (!string.IsNullOrEmpty(phoneNumber))
                {
                    string phoneFormat;
                    FieldFormats.TryFormatPhone(phoneNumber, out phoneFormat);
                    metadata[ReturnHeaderMetadata.Telephone] = phoneFormat;
                }

                // EmailFr takes precedence over EmailSp by existence, as with the phone. When
                // neither cell exists, the address is empty and the stored Email is kept.
                var emailcell = signatureForm.GetCellByName("EmailFr") ?? signatureForm.GetCellByName("EmailSp");
                var emailAddress = emailcell != null ? (signatureForm.GetCellByName("EmailFr") ?? signatureForm.GetCellByName("EmailSp")).ValueAsString() : "";

                if (!emailAddress.IsNullOrEmpty())
                {
                    metadata[ReturnHeaderMetadata.Email] = emailAddress;
                }

                metadata[ReturnHeaderMetadata.Address] = signatureForm.GetCellByName("Address").ValueAsString();
                metadata[ReturnHeaderMetadata.City] = signatureForm.GetCellByName("City").ValueAsString();
                metadata[ReturnHeaderMetadata.State] = signatureForm.GetCellByName("State").ValueAsString().ToUpper();
                metadata[ReturnHeaderMetadata.Zip] = signatureForm.GetCellByName("Zip").ValueAsString();
                metadata[ReturnHeaderMetadata.Preparer] = signatureForm.GetCellByName("PrepName").ValueAsString();
                // Prepared keeps its earlier value when PrepUseDate holds no date. PeriodEnd, by
                // contrast, is cleared to Variant.Empty when DateEnd is blank.
                UpdateDate(metadata, ReturnHeaderMetadata.Prepared, signatureForm, "PrepUseDate");
                UpdateDate(metadata, ReturnHeaderMetadata.PeriodEnd, signatureForm, "DateEnd", allowDelete: true);

                metadata[ReturnHeaderMetadata.SsnOrEin] = signatureForm.GetCellByName("IDNum").ValueAsString();

                if (formset.HasBillingForm())
                {
                    // Today becomes DateBilled while no nonzero billed amount is stored, so a
                    // missing, unreadable or 0 amount stamps today, while a stored 150 keeps the
                    // old date. This check must come before the next line overwrites AmountBilled.
                    var amountBilled = metadata[ReturnHeaderMetadata.AmountBilled].TryAsInt32;
                    if (amountBilled.IsFailure || amountBilled.Value == 0)
                        metadata[ReturnHeaderMetadata.DateBilled] = DateTime.Today;

                    metadata[ReturnHeaderMetadata.AmountBilled] = GetAmountBilled(formset);

                    // AmountPaid is set to 0 only when absent, so a recorded payment survives
                    // later updates.
                    if (!metadata.HasValue(ReturnHeaderMetadata.AmountPaid))
                    {
                        metadata[ReturnHeaderMetadata.AmountPaid] = 0.0M;
                    }

                    //#BillingAddressAndZip
                    SetBillingAddressAndZip(metadata, formset);
                }
            }

            return metadata;
        }

        /// <summary>
        /// Splits each form's ExtForm cell on commas, dropping empty entries but not trimming ids,
        /// so "A,,B" gives A and B while "A, B" gives " B". Each id maps to the target form's
        /// custom amount due, or to the requesting form's TaxOwe when that lookup yields null. For
        /// a repeated id, the first amount is kept and later requests are logged and skipped.
        /// </summary>
        private Dictionary<string, int> GetExtensionFormsAndAmmounts(IFormset formset)
        {
            var extensions = new Dictionary<string, int>();
            foreach (var form in formset.Forms)
            {
                var extensionCell = form.GetCellByName(ExtensionFormCell);
                if (extensionCell == null || !extensionCell.Value.IsSet) continue;

                var extensionFormIds = extensionCell.Value.AsString.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                int formTaxOwe = GetFormTaxOwe(form);
                foreach (var extensionFormId in extensionFormIds)
                {
                    if (extensions.ContainsKey(extensionFormId))
                    {
                        Logger.Error("Form {1} requests an additional copy of {0} be used as an extension. Turn tracing on to identify all extension requests.", extensionFormId, form.TableName);
                        continue;
                    }

                    Logger.Trace("Form {1} requests form {0} be used as an extension.", extensionFormId, form.TableName);
                    var taxForm = formset.GetForm(extensionFormId);
                    extensions.Add(extensionFormId, taxForm?.GetCustomAmountDue() ?? formTaxOwe);
                }
            }
            return extensions;
        }

        /// <summary>
        /// Returns 0 for a null form or a form without a TaxOwe cell.
        /// </summary>
        private int GetFormTaxOwe(IForm form)
        {
            if (form == null)
                return 0;

            var taxOwe = form.GetCellByName("TaxOwe");
            return taxOwe?.Value.AsInt32 ?? 0;
        }

        /// <summary>
        /// Returns 0 without a billing form; otherwise it returns the billing total cast to
        /// decimal.
        /// </summary>
        private static decimal GetAmountBilled(IFormset formset)
        {
            decimal taxBilled = 0M;
            var billingForm = formset.GetBillingForm();
            if (billingForm.HasValue)
                taxBilled = (decimal)billingForm.Value.GetBillingFormTotal();
            return taxBilled;
        }

        private static void UpdateDate(IMetadata metadata, MetadataKey key, IForm form, string name, bool allowDelete = false)
        {
            var date = form.GetCellByName(name).ValueAsDate();
            if (date.HasValue)
                metadata[key] = date.Value;

            if (!date.HasValue && allowDelete)
                metadata[key] = Variant.Empty;
        }

        /// <summary>
        /// Writes the billing address and city-state-zip only when both differ, ignoring case. The
        /// stored BillingAddress is compared with the form's address, and the taxpayer's "City,
        /// State, Zip" with the form's line. For example, City Austin, State TX, Zip 78701 gives
        /// "Austin, TX, 78701", which matches "austin, tx, 78701", so nothing is written. This is
        /// why the method runs after City, State and Zip are stored.
        /// </summary>
        private static void SetBillingAddressAndZip(IMetadata metadata, IFormset formset)
        {
            var billingForm = formset.GetBillingForm();
            if (!billingForm.HasValue) return;

            var address = billingForm.Value.GetBillingAddress();
            var cityStateZip = billingForm.Value.GetBillingCityStateZip();

            string cityStateZipTaxpayer = $"{Convert.ToString(metadata[ReturnHeaderMetadata.City])}, {Convert.ToString(metadata[ReturnHeaderMetadata.State])}, {Convert.ToString(metadata[ReturnHeaderMetadata.Zip])}";
            if (String.Compare(metadata[ReturnHeaderMetadata.BillingAddress].AsString, address, StringComparison.CurrentCultureIgnoreCase) == 0 ||
                String.Compare(cityStateZipTaxpayer, cityStateZip, StringComparison.CurrentCultureIgnoreCase) == 0) return;

            metadata[ReturnHeaderMetadata.BillingAddress] = address;
            metadata[ReturnHeaderMetadata.CityStateZip] = cityStateZip;
        }
    }
}
