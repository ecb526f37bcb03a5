/*
 * Bundles metadata with three shared services: a factory for formset data, a repository of stored
 * formsets and a repository of form masters.
 */
using Sollavo.Core.Metadata;
using Sollavo.Runtime.Structure.Forms.Data;
using Sollavo.Runtime.Structure.Forms.StoredFormset;
using Sollavo.Runtime.Structure.Forms.Masters;

namespace Sollavo.Runtime.Structure.Forms.Client
{
  public interface IFormsetEnvironment : IHasMetadata
  {
    IFormsetDataFactory FormsetDataFactory { get; }
    IStoredFormsetRepository StoredFormsetRepository { get; }
    IFormMasterRepository FormMasterRepository { get; }
  }
}
