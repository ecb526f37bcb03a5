/*
 * Replaces a matched node with a function node of the given name that takes over the matched
 * node's children, after the base transformation has run the optional pre-transform callback.
 */
using System.Collections.Generic;
using Sollavo.Runtime.Calculation.Ast;

namespace Sollavo.Runtime.Calculation.Ast.Transforms
{
   /// <summary>
   /// Replaces the node by a function that has the same parameter.
   /// </summary>
   public class AstReplaceFunc : AstTransformation
   {
      private readonly string _newFunctionName;

      public AstReplaceFunc(string newFunctionName)
      {
         _newFunctionName = newFunctionName;
      }

      public override IAstNode TransformNode(AstPattern astPattern, IAstNode node, System.Action<AstPattern, IAstNode> preTransformAction)
      {
         var n = base.TransformNode(astPattern, node, preTransformAction);
         var f = new AstFunctionNode(_newFunctionName);
         // Only the children carry over to the new function node; the matched node itself is
         // dropped.
         f.Children.AddRange(n.Children);
         return f;
      }
   }
}
