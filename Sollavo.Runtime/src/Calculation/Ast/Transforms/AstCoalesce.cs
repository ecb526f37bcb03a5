/*
 * Replaces a matched subtree with a call to a configured function whose single argument is a
 * constant string built from that subtree. After the base transformation runs, the result is
 * flattened depth-first. Constant text is appended in order. Fill, Space and Color function nodes
 * wrap their children's text in brackets and escape # and 0 in their direct constant children.
 */
using System;
using System.Text;
using System.Text.RegularExpressions;
using Sollavo.Core;

namespace Sollavo.Runtime.Calculation.Ast.Transforms
{
public class AstCoalesce : AstTransformation
{
	private readonly string _newFunctionName;

	public AstCoalesce(string newFunctionName)
	{
		_newFunctionName = newFunctionName;
	}

	public override IAstNode TransformNode(AstPattern astPattern, IAstNode node, Action<AstPattern, IAstNode> preTransformAction)
	{
		var transformed = base.TransformNode(astPattern, node, preTransformAction);
		var function = new AstFunctionNode(_newFunctionName);
		var sb = new StringBuilder();
		// The top-level node itself is never escaped; only children of the bracketing functions
		// are.
		GetNodeText(sb, transformed, false);
		function.Children.Add(new AstConstantNode(sb.ToString()));
		return function;
	}

	private static void GetNodeText(StringBuilder text, IAstNode astNode, bool escape)
	{
		if (astNode.NodeType == AstNodeType.Constant)
		{
			if (escape)
			{
				text.Append(EscapeText(astNode.ConstantValue.AsString));
			}
			else
			{
				text.Append(astNode.ConstantValue.AsString);
			}
		}

		// Each call computes its own flag, so escaping reaches only direct children of Fill, Space
		// or Color, and any other nested function resets it. Nodes that are neither constants nor
		// those functions add no text of their own.
		var escapeChildren = false;

		if (astNode.NodeType == AstNodeType.Function)
		{
			switch(astNode.FunctionName)
			{
			case "Fill":
				text.Append("[Fill:");
				escapeChildren = true;
				break;
			case "Space":
				text.Append("[Space:");
				escapeChildren = true;
				break;
			case "Color":
				text.Append("[");
				escapeChildren = true;
				break;
			}
		}

		foreach (var child in astNode.Children)
			GetNodeText(text, child, escapeChildren);

		if (escapeChildren)
			text.Append("]");
	}

	/// <summary>
	/// Each # or 0 gets a backslash before it; for example, "0#" becomes "\0\#", so Fill with that
	/// constant yields "[Fill:\0\#]".
	/// </summary>
	private static readonly Regex Escapable = new Regex(@"[#0]", RegexOptions.Compiled, Constants.RegexTimeout);
	private static string EscapeText(string txt)
	{
		return Escapable.Replace(txt, @"\$0");
	}
}
}
