/*
 * Records one pattern matched against one node, with one group of child matches per child pattern,
 * forming a tree that mirrors the pattern. Transform calls the optional callback on this pattern
 * and node first, then lets the pattern transform the children and then the node. The find methods
 * search this tree depth-first by pattern name.
 */
using System;
using System.Collections.Generic;

namespace Sollavo.Runtime.Calculation.Ast.Transforms
{
public class AstMatch
{
	private readonly AstPattern _pattern;
	private readonly IAstNode _node;
	private readonly IList<AstMatchGroup> _children;

	public AstMatch(AstPattern pattern, IAstNode node, IList<AstMatchGroup> children)
	{
		_pattern = pattern;
		_children = children;
		_node = node;
	}

	public AstMatch(AstPattern pattern, IAstNode node)
		: this(pattern, node, new List<AstMatchGroup>())
	{
	}

	public AstPattern Pattern => _pattern;

	public IAstNode Node => _node;

	public IList<AstMatchGroup> Children => _children;

	public IAstNode Transform(Action<AstPattern, IAstNode> preTransformAction)
	{
		if (preTransformAction != null)
		{
			preTransformAction(_pattern, _node);
		}

		return _pattern.ApplyTransformToChildrenThenNode(_node, _children, preTransformAction);
	}

	public AstMatch FindFirstMatch(string name)
	{
		// This match is checked before its groups, in order, so the first hit in pre-order wins;
		// names are compared ignoring case.
		if (_pattern.Name.EqualsIgnoreCase(name))
			return this;
		foreach (var child in Children)
		{
			var match = child.FindFirstMatch(name);
			if (match != null)
			{
				return match;
			}
		}
		return null;
	}

	public IAstNode FindFirstNode(string name)
	{
		var match = FindFirstMatch(name);

		return match == null ? null : match.Node;
	}

	public string FindFirstNodeAsText(string name, bool returnEmptyForNotFound)
	{
		var match = FindFirstMatch(name);
		if (match == null)
		{
			// When no match is found, the flag chooses between empty and null; a found match
			// yields its node's ToString text.
			return returnEmptyForNotFound ? string.Empty : null;
		}

		return match.Node.ToString();
	}
}
}
