using Sollavo.Core.Values;

namespace Sollavo.Runtime.Calculation.Ast.Transforms
{
   /// <summary>
   /// Replaces a node's content by a constant value.
   /// </summary>
   public class AstReplaceConst : AstTransformation
   {
      private readonly Variant _newValue;

      public AstReplaceConst(Variant newValue)
      {
         _newValue = newValue;
      }

      /// <summary>
      /// The base call still runs preTransformAction on the original node before it is discarded.
      /// </summary>
      public override IAstNode TransformNode(AstPattern astPattern, IAstNode node, System.Action<AstPattern, IAstNode> preTransformAction)
      {
         // ignore original node, return a constant node
         base.TransformNode(astPattern, node, preTransformAction);
         return new AstConstantNode(_newValue);
      }
   }
}
