/*
 * Provides the selected tax form descriptors with their year, and an observable that emits this
 * provider when the selection changes.
 */
using System;
using System.Collections.Generic;
using Sollavo.Taxes.Structure.Forms.Masters;

namespace Sollavo.IntelliForms.Infrastructure.Interfaces
{
    public interface ISelectedFormMasterIdProvider
    {
        IEnumerable<TaxFormDescriptor> SelectedForms { get; }
        IObservable<ISelectedFormMasterIdProvider> SelectedFormsChanged { get; }
        int SelectedFormsYear { get; }
    }
}
