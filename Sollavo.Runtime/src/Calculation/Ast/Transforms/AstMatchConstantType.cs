/*
 * Pattern that matches a constant node whose value type equals a given VariantTypeCode; it takes
 * no child patterns.
 */
using System.Collections.Generic;
using Sollavo.Core.Values;
using Sollavo.Runtime.Calculation.Values;

namespace Sollavo.Runtime.Calculation.Ast.Transforms
{
public class AstMatchConstantType : AstPattern
{
	private readonly VariantTypeCode _typeCode;

	public AstMatchConstantType(string name, VariantTypeCode typeCode, AstTransformation transform = null)
		: base(name, new AstPattern[] { }, transform)
	{
		_typeCode = typeCode;
	}

	public AstMatchConstantType(char multiplicity, string name, VariantTypeCode typeCode, AstTransformation transform = null)
		: base(multiplicity, name, new AstPattern[] { }, transform)
	{
		_typeCode = typeCode;
	}

	public AstMatchConstantType(int multMin, int multMax, string name, VariantTypeCode typeCode, AstTransformation transform = null)
		: base(multMin, multMax, name, new AstPattern[] { }, transform)
	{
		_typeCode = typeCode;
	}

	protected override bool MatchSelf(IAstNode node)
	{
		// The enum is cast to byte and compared with the value type's TypeNum, so the two
		// numberings must agree.
		return node.NodeType == AstNodeType.Constant && node.ConstantValue.ValueType.TypeNum == (byte)_typeCode;
	}
	protected override IList<AstMatchGroup> MatchChildren(IAstNode node)
	{
		// The node's children are never matched.
		return new List<AstMatchGroup>();
	}
}
}
