/*
 * Pattern that matches a constant node whose text contains one of a fixed set of keywords from a
 * shared regular expression. Child patterns passed to the constructors are stored by the base, but
 * MatchChildren returns no groups, so they are never applied.
 */
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Sollavo.Core;

using Sollavo.Runtime.Calculation.Values;

namespace Sollavo.Runtime.Calculation.Ast.Transforms
{
public class AstMatchConstantValidation : AstPattern
{
	public AstMatchConstantValidation(string name, AstPattern[] children, AstTransformation transform)
		: base(name, children, transform)
	{
	}

	public AstMatchConstantValidation(char multiplicity, string name, AstPattern[] children, AstTransformation transform)
		: base(multiplicity, name, children, transform)
	{
	}

	public AstMatchConstantValidation(int minCount, int maxCount, string name, AstPattern[] children, AstTransformation transform)
		: base(minCount, maxCount, name, children, transform)
	{
	}

	protected override bool MatchSelf(IAstNode node)
	{
		// Non-constant nodes are rejected before AsString is read.
		if (node.NodeType != AstNodeType.Constant)
			return false;

		var text = node.ConstantValue.AsString;

		if (_matchSpecial.IsMatch(text))
			return true;

		return false;
	}

	protected override IList<AstMatchGroup> MatchChildren(IAstNode node)
	{
		return new List<AstMatchGroup>();
	}

	/// <summary>
	/// Matching ignores case. Alternatives starting with ^ must begin the text, and the rest may
	/// appear anywhere. Some alternatives also require trailing digits or a parenthesized argument.
	/// </summary>
	private static readonly Regex _matchSpecial = new Regex(@"(?:Upper)|(?:MaxLen)|(?:Filter)|(?:^Text)|(?:^Url)|(?:DispUpper)|(?:MakeUpper)|(?:^PadLeft)|(?:^PadRight)|(?:^Rnd\d+)|(?:^Box)|(?:AutoFill\d+)|(?:^CDT\(.*\)"")|(?:valr?\(.*\))|(?:DropTable)", RegexOptions.Compiled | RegexOptions.IgnoreCase, Constants.RegexTimeout);
}
}
