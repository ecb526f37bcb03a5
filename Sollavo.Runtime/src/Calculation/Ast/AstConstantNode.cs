/*
 * Wraps one Variant as a constant AST node. The value is fixed at construction and exposed through
 * ConstantValue, which replaces the base getter that throws. Clone keeps the same value and
 * attaches whatever children it is given. Every text and XML rendering tolerates a null value by
 * showing the <<NULL/MISSING>> marker.
 */
using System.Collections.Generic;
using System.Xml.Linq;
using Sollavo.Core.Values;

namespace Sollavo.Runtime.Calculation.Ast
{
    public class AstConstantNode : AstNode
    {
        private readonly Variant _value;

        public AstConstantNode(Variant value)
        {
            _value = value;
        }

        public override IAstNode Clone(System.Collections.Generic.IEnumerable<IAstNode> newChildren)
        {
            // The same Variant reference is handed to the clone, so the original and the clone
            // share it.
            AstConstantNode node = new AstConstantNode(_value);
            node.Children.AddRange(newChildren);
            return node;
        }

        public override AstNodeType NodeType
        {
            get { return AstNodeType.Constant; }
        }

        public override Variant ConstantValue
        {
            get { return _value; }
        }

        /// <summary>
        /// ToXml handles a null or missing value the same way as the string methods below.
        /// </summary>
        public override XElement ToXml()
        {
            return new XElement("Constant",
                                new XAttribute("Type", _value != null ? _value.GetType().ToString() : "<<NULL/MISSING>>"),
                                new XAttribute("Value", ToString()));
        }

        public override string ToDebugString()
        {
            return _value != null ? _value.ToDebugString() : "<<NULL/MISSING>>";
        }

        public override string ToString()
        {
            return _value != null ? _value.ToString() : "<<NULL/MISSING>>";
        }
    }
}
