/*
 * Declares the operations for downloading missing forms and adding forms to formsets, with forms
 * given either by name or by TaxFormDescriptor. The add operations share one delegate shape for
 * the add step. They report back for each formset through a callback that carries the added forms
 * and an AddFormsResult. HandleAddForms has the same shape as the add step, so it fits the
 * addForms parameter.
 */
using System;
using System.Collections.Generic;
using Sollavo.Core.Storage;
using Sollavo.Runtime.Structure.Forms;
using Sollavo.Runtime.Structure.Forms.Common;
using Sollavo.Taxes.Structure.Forms.Masters;
using Sollavo.UI.Wpf.UI.Progress;

namespace Sollavo.Taxes
{
    /// <summary>
    /// Downloads forms that are missing and adds forms to formsets (exported by AddFormsManager).
    /// </summary>
    public interface IAddFormsManager
    {
        IEnumerable<TaxFormDescriptor> NameToDescriptor(IEnumerable<string> names, IFormset formset);

        void DownloadAndAddFormsToFormset(
            IFormset formset,
            IEnumerable<string> formList,
            AddFormsFlags flags,
            string reason = "",
            string caption = "",
            Func<IFormset, IEnumerable<TaxFormDescriptor>, AddFormsFlags, IEnumerable<IForm>> addForms = null,
            Func<IFormset, IEnumerable<IForm>, IForm> selector = null,
            Action<IEnumerable<Tuple<IFormset, IEnumerable<IForm>, AddFormsResult>>> callback = null);

        /// <summary>
        /// The multi-formset form of the overload above, where each tuple pairs a formset with its
        /// form names.
        /// </summary>
        void DownloadAndAddFormsToFormset(
            IEnumerable<Tuple<IFormset, IEnumerable<string>>> addInfo,
            AddFormsFlags flags,
            string reason = "",
            string caption = "",
            Func<IFormset, IEnumerable<TaxFormDescriptor>, AddFormsFlags, IEnumerable<IForm>> addForms = null,
            Func<IFormset, IEnumerable<IForm>, IForm> selector = null,
            Action<IEnumerable<Tuple<IFormset, IEnumerable<IForm>, AddFormsResult>>> callback = null);

        /// <summary>
        /// Works on formset descriptors rather than formsets, and its callback is required. The
        /// callback receives an OperationStatus together with the form descriptors for each formset
        /// descriptor.
        /// </summary>
        void DownloadFormsForFormset(
            IEnumerable<Tuple<IFormsetDescriptor, IEnumerable<string>>> downloadInfo,
            AddFormsFlags flags,
            Action<Tuple<OperationStatus, IEnumerable<Tuple<IFormsetDescriptor, IEnumerable<TaxFormDescriptor>>>>> callback,
            string reason = "",
            string caption = "");

        /// <summary>
        /// Unlike the overloads above, it takes descriptors instead of names and has no optional
        /// parameters.
        /// </summary>
        void AddFormsToFormset(
            IEnumerable<Tuple<IFormset, IEnumerable<TaxFormDescriptor>>> addInfo,
            AddFormsFlags flags,
            Func<IFormset, IEnumerable<TaxFormDescriptor>, AddFormsFlags, IEnumerable<IForm>> addForms,
            Func<IFormset, IEnumerable<IForm>, IForm> selector,
            Action<IEnumerable<Tuple<IFormset, IEnumerable<IForm>, AddFormsResult>>> callback);

        IList<IForm> HandleAddForms(IFormset formset, IEnumerable<TaxFormDescriptor> forms, AddFormsFlags flags);
    }
}
