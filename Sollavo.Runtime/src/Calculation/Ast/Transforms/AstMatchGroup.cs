/*
 * Holds the matches produced for one child pattern, so that pattern can transform them as a group
 * and they can be searched for a named match.
 */
using System;
using System.Collections.Generic;

namespace Sollavo.Runtime.Calculation.Ast.Transforms
{
public class AstMatchGroup
{
	private readonly AstPattern _pattern;
	private readonly IList<AstMatch> _children;

	public AstMatchGroup(AstPattern pattern, IList<AstMatch> children)
	{
		_pattern = pattern;
		_children = children;
	}

	public AstPattern Pattern => _pattern;

	public IList<AstMatch> Children => _children;

	public IEnumerable<IAstNode> Transform(Action<AstPattern, IAstNode> preTransformAction)
	{
		// The group's pattern decides how its whole list of matches becomes output nodes.
		return _pattern.TransformGroup(_children, preTransformAction);
	}

	public AstMatch FindFirstMatch(string name)
	{
		 // Matches are searched in list order and each search is depth-first, so the hit returned
		 // is the earliest in pre-order.
		 foreach(AstMatch match in this._children)
		 {
			 AstMatch found = match.FindFirstMatch(name);
			 if (found != null)
			 {
				 return found;
			 }
		 }
		 return null;
	}
}
}
