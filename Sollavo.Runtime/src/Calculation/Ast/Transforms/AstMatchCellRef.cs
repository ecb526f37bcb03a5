/*
 * Pattern that matches a reference node whose reference is a local or an explicit cell; it has no
 * child patterns and never looks at the node's children.
 */
using System.Collections.Generic;

namespace Sollavo.Runtime.Calculation.Ast.Transforms
{
public class AstMatchCellRef : AstPattern
{
	public AstMatchCellRef(string name, AstTransformation transform = null)
		: base(name, new AstPattern[] { }, transform)
	{
	}

	public AstMatchCellRef(char multiplicity, string name, AstTransformation transform = null)
		: base(multiplicity, name, new AstPattern[] { }, transform)
	{
	}

	public AstMatchCellRef(int multMin, int multMax, string name, AstTransformation transform = null)
		: base(multMin, multMax, name, new AstPattern[] { }, transform)
	{
	}

	protected override bool MatchSelf(IAstNode node)
	{
		// NodeType is checked first, so ReferenceValue is read only on reference nodes.
		return (node.NodeType == AstNodeType.Reference && 
			(node.ReferenceValue.ReferenceType==AstReferenceType.LocalCell || node.ReferenceValue.ReferenceType==AstReferenceType.ExplicitCell));
	}
	protected override IList<AstMatchGroup> MatchChildren(IAstNode node)
	{
		// With no child patterns, an empty group list is returned and the node's children are
		// never examined.
		return new List<AstMatchGroup>();
	}
}
}
