using Sollavo.Core.Metadata;
using Sollavo.Runtime.Structure.Forms.Common;

namespace Sollavo.Runtime.Structure.Forms.Client
{
  /// <summary>
  /// Represents a mapper that can crush data about a form into a metadata instance for diagnostic
  /// purposes, or instantiate a new descriptor from a given metadata bag.
  /// </summary>
  public interface IFormDescriptorDataMapper<in TDescriptor>
    where TDescriptor : FormDescriptorBase<TDescriptor>
  {
    /// <summary>
    /// Populates the descriptor from a given metadata instance.
    /// </summary>
    void Map(IMetadata fromMetadata, TDescriptor toHeader);

    /// <summary>
    /// Crushes the descriptor down into a metadata instance.
    /// </summary>
    void Map(TDescriptor fromHeader, IMetadata toMetadata);
  }
}
