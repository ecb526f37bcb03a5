using System;
using System.Collections.Generic;
using System.Linq;
using JetBrains.Annotations;

namespace Sollavo.Runtime.Calculation.Ast.Transforms
{

   /// <summary>
   /// Generic Transformation applied to an expression.
   /// </summary>
   public class AstTransformation
   {
      /// <summary>
      /// This transformation is from X to X. Transforms any received value into an equivalent value.
      /// </summary>
      public static readonly AstTransformation Default = new AstTransformation();

      /// <summary>
      /// Take the current node collection of children (nodes directly under the current node), and replaces each node by its equivalent transformation as if called from the root of the children node.
      /// <para>Then, using `(IAstNode, IEnumerable&lt;IAstNode&gt;) =&gt; IAstNode` delegate, create a new node of the same type.</para>
      /// </summary>
      /// <param name="astPattern">pattern this transformation is attached to. Used to append runtime control to the AST. Might be a node pattern that created an instance of that transformation.</param>
      /// <param name="ignoreChildren">as defined in the astPattern</param>
      /// <param name="childGroups">the different node groups, colected from the AST, corresponding to the pattern</param>
      /// <param name="node">node used as a model when creating the clone node</param>
      /// <param name="preTransformAction">some to-be-evaluated code before transformation of each pattern</param>
      /// <returns>an equivalent node transformation of the original one. Or the original node (the one at the same location) if a node isn't to be changed.</returns>
      public virtual IAstNode TransformChildrenThenNode(AstPattern astPattern, bool ignoreChildren, IList<AstMatchGroup> childGroups, IAstNode node, Action<AstPattern, IAstNode> preTransformAction)
      {
         // With children ignored there are no child groups; the matched node is transformed as it
         // stands.
         if (ignoreChildren)
         {
            // ignore the children; `node` is therefore not null
            return TransformNode(astPattern, node, preTransformAction);
         }

         IList<IAstNode> children = new List<IAstNode>();
         foreach (var g in childGroups)
         {
            children.AddRange(g.Transform(preTransformAction));
         }

         // A null node comes from an AstPatternOr match, which must produce exactly one node to
         // stand in its place.
         if (node == null)
         {
            if (children.Count != 1)
            {
               throw new InvalidOperationException();
            }
            return TransformNode(astPattern, children[0], preTransformAction);
         }
         var differs = children.Count != node.Children.Count;
         if (!differs)
         {
            // compare litteral 
            foreach (var pair in children.Zip(node.Children))
            {
               if (!ReferenceEquals(pair.Item1, pair.Item2))
               {
                  differs = true;
               }
            }
         }
         if (!differs)
         {
            // no child changed, keep the original node
            return TransformNode(astPattern, node, preTransformAction); 
         }

         // The clone takes the rebuilt child list, which may hold a different number of children
         // than the original.
         var b = node.Clone(children);
         return TransformNode(astPattern, b, preTransformAction);
      }

      /// <summary>
      /// Apply a transformation on an AST Node based on a matched pattern for that node. Normally we would find nodes of the same type as the matched pattern. If we were to change a node type, usually this is the place to return that new type.
      /// </summary>
      /// <param name="astPattern">Pattern that matched the node being transformed. Since we matched a pattern, we should always receive a pattern.</param>
      /// <param name="node">node being transformed. Might be `null`. If not irrelevant, it's up to the transformer to either return `null`, or another node.</param>
      /// <param name="preTransformAction">some code to be run prior to transformation. Currently used for debug.</param>
      /// <returns>a new node, derived from the one passed as a parameter, transformed acording to the specific `AstPattern` derived type,it might even be the same node instance.</returns>
      public virtual IAstNode TransformNode(AstPattern astPattern, IAstNode node, Action<AstPattern, IAstNode> preTransformAction)
      {
         if (preTransformAction != null)
         {
            preTransformAction(astPattern, node);
         }
         return node;
      }

      public virtual IEnumerable<IAstNode> TransformGroup(AstPattern astPattern, IList<AstMatch> children, Action<AstPattern, IAstNode> preTransformAction)
      {
         return children.Select(child => child.Transform(preTransformAction)).ToArray();
      }
   }
}
