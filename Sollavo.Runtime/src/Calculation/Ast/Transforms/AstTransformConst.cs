/*
 * Replaces a matched node with a new constant node. Its value is the given function applied to the
 * node's constant value, read after the base call has run the pre-transform callback and returned
 * the same node.
 */
using System;
using Sollavo.Core.Values;
using Sollavo.Runtime.Calculation.Functions;

namespace Sollavo.Runtime.Calculation.Ast.Transforms
{
   /// <summary>
   /// Process a constant `Variant` value by a function.
   /// </summary>
   public class AstTransformConst : AstTransformation
   {
      private readonly Func<Variant, Variant> _updateConst;

      public AstTransformConst(Func<Variant, Variant> updateConst)
      {
         _updateConst = updateConst;
      }

      public override IAstNode TransformNode(AstPattern astPattern, IAstNode node, Action<AstPattern, IAstNode> preTransformAction)
      {
         var n2 = base.TransformNode(astPattern, node, preTransformAction);
         var constant = n2.ConstantValue;
         return new AstConstantNode(_updateConst(constant));
      }
   }
}
