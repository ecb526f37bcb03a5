/*
 * Rejects every cell and range reference while a transformation formula is parsed. Each of the
 * four factory methods throws NotSupportedException and ignores its context and portability flag.
 */
using System;
using Sollavo.Runtime.Calculation.Reference;
using Sollavo.Runtime.UniformIds;

namespace Sollavo.Runtime.Calculation.Ast.Transforms
{
   /// <summary>
   /// Patterns name parts of a tree and have no cells, so cell and range references cannot be
   /// made in a transformation formula.
   /// </summary>
   public partial class AstTransformationEngineParsingHost
   {
      private IReference CreateLocalCellReference(INavigableByUniformId context, AstLocalCellReference astReference, bool forcePortable)
      {
         // The message includes the reference's text form, so the failing reference can be seen;
         // the range methods below do the same.
         throw new NotSupportedException("A transformation pattern has no cells: " + astReference);
      }

      private IReference CreateExplicitCellReference(INavigableByUniformId context, AstCellReference astReference, bool forcePortable)
      {
         throw new NotSupportedException("A transformation pattern has no cells: " + astReference);
      }

      private IReference CreateLocalRangeReference(INavigableByUniformId context, AstLocalRangeReference astReference, bool forcePortable)
      {
         throw new NotSupportedException("A transformation pattern has no ranges: " + astReference);
      }

      private IReference CreateExplicitRangeReference(INavigableByUniformId context, AstRangeReference astReference, bool forcePortable)
      {
         throw new NotSupportedException("A transformation pattern has no ranges: " + astReference);
      }
   }
}
