/*
 * Runs the base transformation for its effects on the matched node, then discards the result and
 * returns null in place of the node.
 */
using System;

namespace Sollavo.Runtime.Calculation.Ast.Transforms
{
public class AstDeleteNode : AstTransformation
{
	public override IAstNode TransformNode(AstPattern astPattern, IAstNode node, Action<AstPattern, IAstNode> preTransformAction)
	{
		base.TransformNode(astPattern, node, preTransformAction);
		return null;
	}
}
}
