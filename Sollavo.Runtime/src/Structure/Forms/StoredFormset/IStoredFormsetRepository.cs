/*
 * Declares a disposable repository of stored formsets. Descriptors can be queried through
 * IQueryable or fetched by id, one at a time or in batches, and formsets are looked up by
 * FormsetId. Observables report added, deleted and modified ids and the connection state. Changes
 * go back through UpdateFormsetDescriptor and Save.
 */
using System;
using System.Collections.Generic;

using Sollavo.Core;
using Sollavo.Core.Collections;
using Sollavo.Runtime.Structure.Forms.Client;
using Sollavo.Runtime.Structure.Forms.Common;
using Sollavo.Core.Model;
using Sollavo.Core.Metadata;
using Sollavo.Core.Values;

using System.Linq;

namespace Sollavo.Runtime.Structure.Forms.StoredFormset
{
    /// <summary>
    /// Defines an opaque view of a entire 'repository' of stored formset objects, accessible via IObservable and LINQ pattern
    /// </summary>
	public interface IStoredFormsetRepository : IDisposable
	{
        IQueryable<IFormsetDescriptor> FormsetDescriptors { get; }

        IItemProvider<FormsetId, IStoredFormset> StoredFormsets { get; }

        IObservable<FormsetId> ItemsAdded { get; }
        IObservable<FormsetId> ItemsDeleted { get; }
        IObservable<FormsetId> ItemsModified { get; }
        IObservable<bool> Connected { get; }

        void UpdateFormsetDescriptor(IFormsetDescriptor descriptor);
        IFormsetDescriptor GetDescriptorById(FormsetId id);
        IEnumerable<IFormsetDescriptor> GetDescriptorsById(IEnumerable<FormsetId> ids);

        void Save(IPersistableFormsetData persistableData);
	}
}
