/*
 * Wraps one AstReference as an AST node of type Reference, handing its text and XML off to that
 * reference.
 */
using System.Collections.Generic;
using System.Xml.Linq;

namespace Sollavo.Runtime.Calculation.Ast
{
	public class AstReferenceNode : AstNode
	{
		private readonly AstReference _referenceValue;

		public AstReferenceNode(AstReference value)
		{
			_referenceValue = value;
		}

		public override IAstNode Clone(IEnumerable<IAstNode> newChildren)
		{
			// The clone shares the same reference object, and it takes the given children rather
			// than copying the old ones.
			var clone = new AstReferenceNode(_referenceValue);
			clone.Children.AddRange(newChildren);
			return clone;
		}

		public override AstNodeType NodeType => AstNodeType.Reference;

		public override AstReference ReferenceValue => _referenceValue;

		public override XElement ToXml()
		{
			// The reference's own XML is nested inside a Reference element.
			return new XElement("Reference", _referenceValue.ToXml());
		}

		public override string ToDebugString()
		{
			return ToString();
		}

		public override string ToString()
		{
			return _referenceValue.ToString();
		}
	}
}
