using System;
using System.Collections.Generic;

namespace Sollavo.Runtime.Calculation.Ast.Transforms
{
   /// <summary>
   /// Like a [A|B|...] construct in regex: willing to accept a match through multipole pattern structures
   /// </summary>
   /// <para>This pattern will match a node only if at least one children pattern:</para>
   /// <para>- matches the node</para>
   /// exacly at that location into the AST tree.
   public class AstPatternOr : AstPattern
   {
      public AstPatternOr(string name, AstPattern[] children, AstTransformation transform = null)
         : base(name, children, transform)
      { }

      public AstPatternOr(char multiplicity, string name, AstPattern[] children, AstTransformation transform = null)
         : base(multiplicity, name, children, transform)
      { }

      public AstPatternOr(int minCount, int maxCount, string name, AstPattern[] children, AstTransformation transform = null)
         : base(minCount, maxCount, name, children, transform)
      { }

      /// <summary>
      /// Alternatives are tried in order and the first that matches wins. The match carries no node
      /// of its own, only the winning alternative's match wrapped in a single group.
      /// </summary>
      public override AstMatch ExactMatchWith(IAstNode node)
      {
         foreach (var thisChild in Children)
         {
            var m1 = thisChild.ExactMatchWith(node);
            if (m1 != null)
            {
               return new AstMatch(this, null, new[] {new AstMatchGroup(thisChild, new[] {m1})});
            }
         }
         return null;
      }

      /// <summary>
      /// ExactMatchWith is overridden and never calls this method, so reaching it is a programming
      /// error.
      /// </summary>
      protected override bool MatchSelf(IAstNode node)
      {
         // that method should never be called for this type of pattern.
         throw new InvalidOperationException();
      }

      public override IAstNode ApplyTransformToChildrenThenNode(IAstNode node, IList<AstMatchGroup> childGroups, Action<AstPattern, IAstNode> preTransformAction)
      {
         return base.ApplyTransformToChildrenThenNode(node, childGroups, preTransformAction);
      }
      public override IEnumerable<IAstNode> TransformGroup(IList<AstMatch> children, Action<AstPattern, IAstNode> preTransformAction)
      {
         return base.TransformGroup(children, preTransformAction);
      }
   }
}
