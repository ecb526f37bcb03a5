/*
 * Implements the value-resolver interface for a pattern explicitly, so these members are reached
 * only through that interface. Each lookup reports failure. The single-value, matrix, cell and id
 * lookups give null, and the enumerable lookups give empty sequences.
 */
using System.Collections.Generic;
using System.Linq;
using Sollavo.Core.Matrix;
using Sollavo.Core.Values;
using Sollavo.Runtime.Calculation.Reference;
using Sollavo.Runtime.Calculation.Values;
using Sollavo.Runtime.UniformIds;

namespace Sollavo.Runtime.Calculation.Ast.Transforms
{
   /// <summary>
   /// A pattern names places in the tree but holds no values, so a reference made in a pattern's
   /// context resolves to nothing: every lookup fails.
   /// </summary>
   public abstract partial class AstPattern
   {
      bool IReferenceValueResolver.TryResolveToValue(IReference reference, out Variant result)
      {
         result = null;
         return false;
      }

      bool IReferenceValueResolver.TryResolveToEnumerable(IReference reference, out IEnumerable<Variant> result)
      {
         // The enumerable results are empty sequences, not null, so a caller that enumerates
         // without checking the return value meets no null.
         result = Enumerable.Empty<Variant>();
         return false;
      }

      /// <summary>
      /// The missing-item handling is not used; the lookup fails the same way.
      /// </summary>
      bool IReferenceValueResolver.TryResolveToEnumerable(IReference reference, MissingItemHandling missingItemHandling, out IEnumerable<IItemWithMatrixPos<Variant>> result)
      {
         result = Enumerable.Empty<IItemWithMatrixPos<Variant>>();
         return false;
      }

      bool IReferenceValueResolver.TryResolveToMatrix(IReference reference, out IMatrix<Variant> result)
      {
         result = null;
         return false;
      }

      bool IReferenceValueResolver.TryResolveToCellData(IReference reference, out ICellData slot)
      {
         slot = null;
         return false;
      }

      /// <summary>
      /// The flag that asks for a range's first cell is not used; no id is ever found.
      /// </summary>
      bool IReferenceValueResolver.TryResolveToCellUniformId(IReference reference, out IUniformId result, bool resolveMatrixRangeToFirstCell)
      {
         result = null;
         return false;
      }
   }
}
