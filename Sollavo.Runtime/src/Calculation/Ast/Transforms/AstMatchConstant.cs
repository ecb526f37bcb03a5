/*
 * Pattern that matches a constant node, optionally only when its value equals a given
 * RuntimeValue; it takes no child patterns.
 */
using System.Collections.Generic;
using Sollavo.Runtime.Calculation.Values;

namespace Sollavo.Runtime.Calculation.Ast.Transforms
{
public class AstMatchConstant : AstPattern
{
	private readonly RuntimeValue _value;

	public AstMatchConstant(string name, RuntimeValue value, AstTransformation transform = null)
		: base(name, new AstPattern[] { }, transform)
	{
		_value = value;
	}

	public AstMatchConstant(char multiplicity, string name, RuntimeValue value, AstTransformation transform = null)
		: base(multiplicity, name, new AstPattern[] { }, transform)
	{
		_value = value;
	}

	public AstMatchConstant(int multMin, int multMax, string name, RuntimeValue value, AstTransformation transform = null)
		: base(multMin, multMax, name, new AstPattern[] { }, transform)
	{
		_value = value;
	}

	protected override bool MatchSelf(IAstNode node)
	{
		// A null value accepts every constant; otherwise the node's constant is cast to
		// RuntimeValue and compared with Equals.
		return node.NodeType == AstNodeType.Constant && (_value == null || _value.Equals((RuntimeValue)node.ConstantValue));
	}
	protected override IList<AstMatchGroup> MatchChildren(IAstNode node)
	{
		// Children are not examined, so the match carries an empty group list.
		return new List<AstMatchGroup>();
	}
}
}
