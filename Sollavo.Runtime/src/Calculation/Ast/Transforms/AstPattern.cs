using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using JetBrains.Annotations;
using Sollavo.Core.Matrix;
using Sollavo.Core.Values;
using Sollavo.Runtime.Calculation.Reference;
using Sollavo.Runtime.UniformIds;

namespace Sollavo.Runtime.Calculation.Ast.Transforms
{
   /// <summary>
   /// Pattern structure. Used to match patterns found in an AST tree.
   /// </summary>
   public abstract partial class AstPattern : IReferenceValueResolver, INavigableByUniformId, ISupportDelegatedUniformId
   {
      /// <summary>
      /// The name doubles as this pattern's uniform id value, so sibling patterns need distinct
      /// names for GetChild to find each one.
      /// </summary>
      private readonly string _name;
      private readonly AstTransformation _transform;

      /// <summary>
      /// Can only be set through `SetParent` so that "deferring" can be done.
      /// </summary>
      private AstPattern _parent;

      /// <summary>
      /// Order matters: MatchChildren pairs these patterns with node children left to right, so
      /// reordering changes which nodes each pattern consumes.
      /// </summary>
      private readonly List<AstPattern> _children = new List<AstPattern>();
      private readonly DelegatedUniformId _uniformId;
      /// <summary>
      /// True when the constructor received a null children array; AddChild resets it, so a pattern
      /// with any added child always matches children.
      /// </summary>
      private bool _ignoreChildren;
      private readonly int _multiplicityMin;
      private readonly int _multiplicityMax;
      /// <summary>
      /// The matcher tries the largest repetition count first and backtracks downward; switching
      /// this to false makes it try the smallest count first.
      /// </summary>
      private const bool Greedy = true;

      protected abstract bool MatchSelf(IAstNode node);

      /// <summary>
      /// Create a pattern node with a unique name in the data structure. Don't care about traversal direction.
      /// </summary>
      /// <param name="name">Unique name within its local context (the parent node)</param>
      /// <param name="children">Children patterns that are expected to be found in the AST tree</param>
      /// <param name="transform">How we have to transform the tree to achieve needed results</param>
      protected AstPattern(string name, AstPattern[] children, AstTransformation transform)
         : this(1, 1, name, children, transform)
      { }

      /// <summary>
      /// Create a pattern node with a unique name in the data structure. Don't care about traversal direction.
      /// <para>Multiplicity is given through a 1-9 or a quantifier:</para>
      /// <para>'?' : 0 or 1 element</para>
      /// <para>'*' : 0 or more elements</para>
      /// <para>'+' : 1 or more elements</para>
      /// </summary>
      /// <param name="multiplicity">'1'-'9', or one of the quantifiers.</param>
      /// <param name="name">Unique name within its local context (the parent node).</param>
      /// <param name="children">Children patterns that are expected to be found in the AST tree.</param>
      /// <param name="transform">How we have to transform the tree to achieve needed results.</param>
      protected AstPattern(char multiplicity, string name, AstPattern[] children, AstTransformation transform)
         : this(1, 1, name, children, transform)
      {
         // An unrecognised character leaves the 1..1 bounds set by the chained constructor.
         switch (multiplicity)
         {
            case '1':
            case '2':
            case '3':
            case '4':
            case '5':
            case '6':
            case '7':
            case '8':
            case '9':
               // A digit maps to an exact count: for '3', (1 + 51) - 49 = 3, so min and max are
               // both 3.
               _multiplicityMin = (1 + multiplicity) - '1';
               _multiplicityMax = (1 + multiplicity) - '1';
               break;

            case '?':
               _multiplicityMin = 0;
               _multiplicityMax = 1;
               break;

            case '*':
               _multiplicityMin = 0;
               // Int32.MaxValue stands for unbounded; MatchChildren caps it at the number of nodes
               // left.
               _multiplicityMax = Int32.MaxValue;
               break;

            case '+':
               _multiplicityMin = 1;
               _multiplicityMax = Int32.MaxValue;
               break;
         }
      }

      /// <summary>
      /// Create a pattern node with a unique name in the data structure. Don't care about traversal direction.
      /// </summary>
      /// <param name="minCount">How many repetitions of that node can we expect to find</param>
      /// <param name="maxCount">Maximum amount of times we expect to see that node present in a matched AST</param>
      /// <param name="name">Unique name within its local context (the parent node)</param>
      /// <param name="children">Children patterns that are expected to be found in the AST tree</param>
      /// <param name="transform">How we have to transform the tree to achieve needed results</param>
      protected AstPattern(int minCount, int maxCount, string name, [CanBeNull] AstPattern[] children, AstTransformation transform)
      {
         _name = name;
         // A null transform falls back to the identity transformation, so _transform is never
         // null.
         _transform = transform ?? AstTransformation.Default;
         _uniformId = new DelegatedUniformId(this);
         _multiplicityMin = minCount;
         _multiplicityMax = maxCount;
         // A null array means "any children", while an empty array means "no children allowed";
         // see MatchChildren.
         if (children == null)
         {
            _ignoreChildren = true;
            return;
         }

         foreach (var c in children)
         {
            AddChild(c);
         }
      }

      /// <summary>
      /// Match its own children if any, or the node's children, if any.
      /// </summary>
      /// <param name="node">Node to match</param>
      [CanBeNull]
      protected virtual IList<AstMatchGroup> MatchChildren([CanBeNull] IAstNode node)
      {
         // With children ignored, an empty group list still counts as a match, unlike the null
         // returned for a failure.
         var result = new List<AstMatchGroup>();
         if (_ignoreChildren)
         {
            return result;
         }
         // A pattern with an empty child list only matches leaf nodes.
         if (Children.Count == 0)
         {
            return node.Children.Count == 0
               ? new List<AstMatchGroup>()
               : null;
         }
         return MatchChildren(Children, node.Children);
      }

      /// <summary>
      /// topDown yields a node's own match before its descendants' matches; otherwise descendants
      /// come first. Overlapping matches are all reported.
      /// </summary>
      public IEnumerable<AstMatch> GetMatches(IAstNode tree, bool topDown)
      {
         if (topDown)
         {
            var m0 = ExactMatchWith(tree);
            if (m0 != null)
            {
               yield return m0;
            }
         }
         foreach (var m1 in from child in tree.Children
                            let childMatches = GetMatches(child, topDown)
                            from childMatch in childMatches
                            select childMatch)
         {
            yield return m1;
         }

         if (!topDown)
         {
            var m0 = ExactMatchWith(tree);
            if (m0 != null)
            {
               yield return m0;
            }
         }
      }

      /// <summary>
      /// Eager version of GetMatches with the same visiting order; returns how many times the
      /// action ran.
      /// </summary>
      public int ForEachMatch(IAstNode tree, bool topDown, Action<AstMatch> action)
      {
         int count = 0;
         if (topDown)
         {
            var m0 = ExactMatchWith(tree);
            if (m0 != null)
            {
               count++;
               action(m0);
            }
         }
         foreach (var child in tree.Children)
         {
            count += ForEachMatch(child, topDown, action);
         }

         if (!topDown)
         {
            var m0 = ExactMatchWith(tree);
            if (m0 != null)
            {
               count++;
               action(m0);
            }
         }
         return count;
      }

      /// <summary>
      /// Returns the first match in the same order GetMatches uses, or null when nothing matches.
      /// </summary>
      public AstMatch FindMatchIn(IAstNode tree, bool topDown)
      {
         if (topDown)
         {
            var m0 = ExactMatchWith(tree);
            if (m0 != null)
            {
               return m0;
            }
         }
         foreach (var child in tree.Children)
         {
            var childMatch = FindMatchIn(child, topDown);
            if (childMatch != null)
            {
               return childMatch;
            }
         }
         if (!topDown)
         {
            var m0 = ExactMatchWith(tree);
            if (m0 != null)
            {
               return m0;
            }
         }
         return null;
      }

      public IAstNode FindAndTransform(IAstNode tree, Action<AstPattern, IAstNode> preTransformAction = null)
      {
         bool wasTransformed;
         return FindAndTransform(tree, out wasTransformed, preTransformAction);
      }

      /// <summary>
      /// Rewrites bottom-up and repeats until a full pass changes nothing, so a transformation must
      /// eventually reach a fixed point or this loop never ends.
      /// </summary>
      public IAstNode FindAndTransform(IAstNode tree, out bool wasTransformed, Action<AstPattern, IAstNode> preTransformAction = null)
      {
         wasTransformed = false;
         bool keepLooking;
         do
         {
            keepLooking = false;

            // transform the children nodes
            var n = tree.Children.Select(c => FindAndTransform(c, preTransformAction)).ToList();
            // Changes are detected by reference, so a transformation must return the same instance
            // when it changes nothing.
            if (n.Zip(tree.Children).Any(pair => !ReferenceEquals(pair.Item1, pair.Item2)))
            {
               wasTransformed = true;
               keepLooking = true;
               // Children transformed to null are dropped from the rebuilt node.
               tree = tree.Clone(n.WhereNotNull());
            }
            // check if the current node matches, and if so transform it
            var m1 = ExactMatchWith(tree);
            if (m1 != null)
            {
               var m2 = m1.Transform(preTransformAction);
               if (!ReferenceEquals(tree, m2)) // check if pattern didn't transform anything
               {
                  wasTransformed = true;
                  // there was at least one transformation, maybe we can retry?
                  keepLooking = true;
                  tree = m2;
               }
            }
         } while (keepLooking && tree != null);
         return tree;
      }

      /// <summary>
      /// Indicates if the pattern structure exactly matches the node.
      /// </summary>
      public virtual AstMatch ExactMatchWith([CanBeNull] IAstNode node)
      {
         // Only a node that matches itself and whose children all line up yields a match; a
         // partial child match counts as no match.
         if (MatchSelf(node))
         {
            var kids = MatchChildren(node);

            // check if got matches for all the children nodes, otherwise consider we didn't get any match at all
            if (kids != null)
            {
               return new AstMatch(this, node, kids);
            }
         }
         return null;
      }

      /// <summary>
      /// Try to match the round of children patterns with the round of children nodes recursively. Call with a list of children patterns in `remainingChildren`, and with the list of children nodes in `remainingNodes`. Can be called recursively with decreasing lists of remaining children.
      /// </summary>
      /// <param name="remainingChildren">List of children patterns</param>
      /// <param name="remainingNodes">List of children nodes to try matching against the remaining children patterns</param>
      /// <returns>`null` if it didn't match.</returns>
      [CanBeNull]
      private static IList<AstMatchGroup> MatchChildren(IList<AstPattern> remainingChildren, IList<IAstNode> remainingNodes)
      {
         // Callers must pass at least one pattern; an empty list would throw here.
         var child = remainingChildren[0];
         int aMin = child._multiplicityMin;
         // Example: '+' with 3 nodes left gives aMin 1, aMax 3, so counts 3, 2 and 1 are tried in
         // that order.
         int aMax = Math.Min(child._multiplicityMax, remainingNodes.Count);
         if (aMin > aMax)
         {
            return null;
         }

         int start = Greedy ? aMax : aMin;
         int end = Greedy ? aMin - 1 : aMax + 1;
         int incr = Greedy ? -1 : 1;

         // Each candidate count i must match the first i nodes one by one; the rest is then
         // matched recursively against the remaining patterns.
         for (int i = start; i != end; i += incr) // try a subset
         {
            var wouldFail = false;
            IList<AstMatch> matches = null;
            for (int j = 0; j < i; j++)
            {
               var m1 = child.ExactMatchWith(remainingNodes[j]);
               if (m1 == null)
               {
                  wouldFail = true;
                  break;
               }
               if (matches == null)
               {
                  matches = new List<AstMatch>();
               }
               matches.Add(m1);
            }
            if (!wouldFail)
            {
               var subChildren = remainingChildren.SubList(1);
               var subNodes = remainingNodes.SubList(i);
               IList<AstMatchGroup> subGrouping = null;

               // With no patterns left, the match succeeds only if every node has been consumed.
               if (subChildren.Count == 0)
               {
                  if (subNodes.Count == 0)
                  {
                     subGrouping = new List<AstMatchGroup>();
                  }
               }
               else
               {
                  subGrouping = MatchChildren(remainingChildren.SubList(1), remainingNodes.SubList(i));
               }

               if (subGrouping != null)
               {
                  // A count of zero still produces an empty group, so each pattern keeps its own
                  // group in the result.
                  if (matches == null)
                  {
                     matches = new List<AstMatch>();
                  }
                  // Groups are prepended while the recursion unwinds, so they end up in the same
                  // order as the child patterns.
                  subGrouping.Insert(0, new AstMatchGroup(child, matches));
                  return subGrouping;
               }
            }
            if (matches != null)
            {
               matches.Clear();
            }
         }
         return null;
      }

      private void AddChild(AstPattern pattern)
      {
         _ignoreChildren = false;
         pattern.SetParent(this);
         _children.Add(pattern);
      }

      private void SetParent(AstPattern astPattern)
      {
         _parent = astPattern;
      }

      public IUniformId UniformId
      {
         get { return _uniformId; }
      }

      public INavigableByUniformId ParentNavigator
      {
         get { return _parent; }
      }

      protected ReadOnlyCollection<AstPattern> Children
      {
         get { return _children.AsReadOnly(); }
      }

      public string Name
      {
         get { return _name; }
      }

      public IHasUniformId GetChild(IUniformIdSegment segment)
      {
         return Children.FirstOrDefault(child => segment.IsEqualTo(child._uniformId.Segment));
      }

      /// <summary>
      /// Throws for a root pattern, since _parent is null there.
      /// </summary>
      IUniformId ISupportDelegatedUniformId.GetUniformIdParent()
      {
         // only for Patterns, since they're borrowing a an UniformId node from the parent structure.
         return _parent.UniformId;
      }

      [PublicAPI]
      UniformIdAxis ISupportDelegatedUniformId.GetUniformIdAxis()
      {
         return UniformIds.UniformId.SimpleContainerUniformIdAxis;
      }

      [PublicAPI]
      object ISupportDelegatedUniformId.GetUniformIdValue()
      {
         return Name;
      }

      IUniformId ISupportDelegatedUniformId.CreateChildId(IUniformIdSegment segment)
      {
         return new UniformId(_uniformId, segment);
      }

      public virtual IAstNode ApplyTransformToChildrenThenNode(IAstNode node, IList<AstMatchGroup> childGroups, Action<AstPattern, IAstNode> preTransformAction)
      {
         return _transform.TransformChildrenThenNode(this, _ignoreChildren, childGroups, node, preTransformAction);
      }

      public virtual IEnumerable<IAstNode> TransformGroup(IList<AstMatch> children, Action<AstPattern, IAstNode> preTransformAction)
      {
         return _transform.TransformGroup(this, children, preTransformAction);
      }
   }
}
