/*
 * Pairs a formset id with the formset data to persist under it.
 */
using Sollavo.Runtime.Structure.Forms.Data;

namespace Sollavo.Runtime.Structure.Forms.Client
{
  public interface IPersistableFormsetData
  {
    FormsetId Id { get; }
    IFormsetData Data { get; }
  }
}
