/*
 * Pattern that matches a function node by its name, using an optional case-insensitive regular
 * expression, then matches child patterns through the base AstPattern. Constructors accept either
 * a pattern string, compiled with the shared timeout, or a prebuilt Regex that is used as is.
 */
using System.Text.RegularExpressions;
using Sollavo.Core;
using Sollavo.Runtime.Calculation.Values;

namespace Sollavo.Runtime.Calculation.Ast.Transforms
{
public class AstMatchFunction : AstPattern
{
	private readonly Regex _reFunctionName;

	public AstMatchFunction(string name, string functionNameRegex, AstPattern[] children = null, AstTransformation transform = null)
		: base(name, children, transform)
	{
		// The given text is wrapped in ^ and $. Null or empty text leaves no regex, which accepts
		// every function name.
		_reFunctionName = !string.IsNullOrEmpty(functionNameRegex) ? new Regex("^" + functionNameRegex + "$", RegexOptions.IgnoreCase, Constants.RegexTimeout) : null;
	}

	public AstMatchFunction(string name, Regex functionNameRegex, AstPattern[] children, AstTransformation transform = null)
		: base(name, children, transform)
	{
		// A prebuilt Regex keeps its own options; a null one accepts any name.
		_reFunctionName = functionNameRegex;
	}

	public AstMatchFunction(char multiplicity, string name, string functionNameRegex, AstPattern[] children = null, AstTransformation transform = null)
		: base(multiplicity, name, children, transform)
	{
		// Null or empty text leaves the regex null here as well, which matches any function name.
		_reFunctionName = !string.IsNullOrEmpty(functionNameRegex) ? new Regex(functionNameRegex, RegexOptions.IgnoreCase, Constants.RegexTimeout) : null;
	}

	public AstMatchFunction(char multiplicity, string name, Regex functionNameRegex, AstPattern[] children, AstTransformation transform = null)
		: base(multiplicity, name, children, transform)
	{
		_reFunctionName = functionNameRegex;
	}

	public AstMatchFunction(int multMin, int multMax, string name, string functionNameRegex, AstPattern[] children, AstTransformation transform = null)
		: base(multMin, multMax, name, children, transform)
	{
		// Same null rule as above: without text, every function name is accepted.
		_reFunctionName = !string.IsNullOrEmpty(functionNameRegex) ? new Regex(functionNameRegex, RegexOptions.IgnoreCase, Constants.RegexTimeout) : null;
	}

	public AstMatchFunction(int multMin, int multMax, string name, Regex functionNameRegex, AstPattern[] children, AstTransformation transform = null)
		: base(multMin, multMax, name, children, transform)
	{
		_reFunctionName = functionNameRegex;
	}

	protected override bool MatchSelf(IAstNode node)
	{
		// Non-function nodes fail before FunctionName is read.
		return (node.NodeType == AstNodeType.Function && (_reFunctionName == null ||  _reFunctionName.IsMatch(node.FunctionName)));
	}
}
}
