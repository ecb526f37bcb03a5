using Sollavo.Core.Matrix;
using Sollavo.Runtime.Calculation.Reference;
using Sollavo.Runtime.UniformIds;

namespace Sollavo.Runtime.Structure.Forms.Active
{
  /// <summary>
  /// Creates named references and holds a cache of them.
  /// </summary>
  public interface INamedReferenceCreator<TNamedRef> where TNamedRef : INamedReference
  {
    /// <summary>
    /// Creates a named cell reference.
    /// </summary>
    /// <param name="name">The name of the reference.</param>
    /// <param name="cell">The cell.</param>
    TNamedRef CreateNamedMatrixCellReference(string name, IUniformId cell);

    /// <summary>
    /// Creates a named range reference.
    /// If the range has area, its cached as a range, otherwise cached as matrix cell.
    /// </summary>
    /// <param name="name">The name of the reference.</param>
    /// <param name="sheet">The sheet the range should be on (required for disambigauting unnamed range)</param>
    /// <param name="range">The range.</param>
    TNamedRef CreateNamedRangeReference(string name, IUniformId sheet, MatrixRange range);

    /// <summary>
    /// Creates a named reference to an indirection cell (not cached).
    /// </summary>
    /// <param name="name">The name of the reference.</param>
    /// <param name="uniformId">The uniform id.</param>
    TNamedRef CreateNamedIndirectReference(string name, IUniformId uniformId);

    /// <summary>
    /// Creates a named simple reference (not cached).
    /// </summary>
    /// <param name="name">The name of the reference.</param>
    /// <param name="uniformId">The uniform id.</param>
    TNamedRef CreateNamedSimpleReference(string name, IUniformId uniformId);

    /// <summary>
    /// Creates a named reference to an arbitrary reference type (not cached).
    /// </summary>
    /// <param name="name">The name of the reference.</param>
    /// <param name="reference">The reference.</param>
    TNamedRef CreateNamedReference(string name, IReference reference);
  }
}
