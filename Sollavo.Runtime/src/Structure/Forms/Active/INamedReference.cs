using Sollavo.Core;
using Sollavo.Runtime.Calculation.Reference;
using Sollavo.Runtime.UniformIds;

namespace Sollavo.Runtime.Structure.Forms.Active
{
  /// <summary>
  /// Represents a named reference within a form or sheet.
  /// </summary>
  public interface INamedReference : IHasIndirectReference, IActiveFormsetElement
  {
    /// <summary>
    /// Gets the reference name.
    /// </summary>
    string Name { get; }

    /// <summary>
    /// Repoints this name to a different reference; anything resolving the name follows the new
    /// target.
    /// </summary>
    void SetIndirectReference(IReference reference);
  }
}
