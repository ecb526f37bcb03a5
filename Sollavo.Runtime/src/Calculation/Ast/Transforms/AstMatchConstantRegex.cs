/*
 * Pattern that matches a constant node whose string form matches a regular expression given at
 * construction; it takes no child patterns.
 */
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Sollavo.Core;
using Sollavo.Runtime.Calculation.Values;

namespace Sollavo.Runtime.Calculation.Ast.Transforms
{
public class AstMatchConstantRegex : AstPattern
{
	private readonly Regex _regex;

	public AstMatchConstantRegex(string name, string regex, RegexOptions options, AstTransformation transform = null)
		: base(name, new AstPattern[] { }, transform)
	{
		// Each constructor builds the regex with the shared Constants.RegexTimeout, so a match
		// that runs too long throws RegexMatchTimeoutException instead of running unbounded.
		_regex = new Regex(regex, options, Constants.RegexTimeout);
	}

	public AstMatchConstantRegex(char multiplicity, string name, string regex, RegexOptions options, AstTransformation transform = null)
		: base(multiplicity, name, new AstPattern[] { }, transform)
	{
		_regex = new Regex(regex, options, Constants.RegexTimeout);
	}

	public AstMatchConstantRegex(int multMin, int multMax, string name, string regex, RegexOptions options, AstTransformation transform = null)
		: base(multMin, multMax, name, new AstPattern[] { }, transform)
	{
		_regex = new Regex(regex, options, Constants.RegexTimeout);
	}

	protected override bool MatchSelf(IAstNode node)
	{
		// Constants of any type are tested through AsString, and IsMatch finds a hit anywhere in
		// the text unless the pattern itself is anchored.
		return node.NodeType == AstNodeType.Constant && _regex.IsMatch(node.ConstantValue.AsString);
	}
	protected override IList<AstMatchGroup> MatchChildren(IAstNode node)
	{
		// An empty group list means the node's children are ignored.
		return new List<AstMatchGroup>();
	}
}
}
