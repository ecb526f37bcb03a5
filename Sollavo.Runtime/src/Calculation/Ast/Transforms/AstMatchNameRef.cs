/*
 * Pattern that matches a reference node whose reference is a local or an explicit name; it has no
 * child patterns and never looks at the node's children.
 */
using System.Collections.Generic;

namespace Sollavo.Runtime.Calculation.Ast.Transforms
{

public class AstMatchNameRef : AstPattern
{
	public AstMatchNameRef(string name, AstTransformation transform = null)
		: base(name, new AstPattern[] { }, transform)
	{
	}

	public AstMatchNameRef(char multiplicity, string name, AstTransformation transform = null)
		: base(multiplicity, name, new AstPattern[] { }, transform)
	{
	}

	public AstMatchNameRef(int multMin, int multMax, string name, AstTransformation transform = null)
		: base(multMin, multMax, name, new AstPattern[] { }, transform)
	{
	}

	protected override bool MatchSelf(IAstNode node)
	{
		// NodeType is checked first, so ReferenceValue is read only on reference nodes.
		return (node.NodeType == AstNodeType.Reference && 
			(node.ReferenceValue.ReferenceType==AstReferenceType.LocalName || node.ReferenceValue.ReferenceType==AstReferenceType.ExplicitName));
	}
	protected override IList<AstMatchGroup> MatchChildren(IAstNode node)
	{
		// With no child patterns, an empty group list is returned and the node's children are
		// never examined.
		return new List<AstMatchGroup>();
	}
}
}
