/*
 * Stores formsets by FormsetId with their descriptors, and adds loading from supplied formset
 * data, a load-progress stream and descriptor lookup for several ids at once.
 */
using System;
using System.Collections.Generic;
using Sollavo.Core.Serialization;

namespace Sollavo.Runtime.Structure.Forms.Client
{
  public interface IAppFormsetRepository : IStoreWithItemDescriptors<FormsetId, IFormset, Common.IFormsetDescriptor>
  {
    IFormset Load(FormsetId id, Data.IFormsetData formsetData);

    IObservable<FormsetLoadProgressEventArgs> FormsetLoadProgress { get; }

    IEnumerable<Common.IFormsetDescriptor> GetDescriptorsById(IEnumerable<FormsetId> ids);
  }
}
