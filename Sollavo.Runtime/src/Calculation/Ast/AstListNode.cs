using Sollavo.Core;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace Sollavo.Runtime.Calculation.Ast
{
    /// <summary>
    /// An AST node type that can be used to wrap a group of any other nodes of any type.
    /// This type of node is used to manage lists (in an AST-form such as the result of a parse-operation) to
    /// keep them in a form where they can be manipulated before they are used for a specific purpose.
    /// One known case where ListNodes are used is for `rows' of values, that need to be converted into 
    /// a literal, array, or set of args to a function.
    /// The AstListNode follows a rule of never containing a direct descendent list.
    /// </summary>
    public class AstListNode : AstNode
    {
        /// <summary>
        /// Holds a flat group of nodes that is later turned into a literal, an array or function
        /// arguments.
        /// </summary>
        public AstListNode()
        {
        }

        public AstListNode(IAstNode node)
        {
            Add(node);
        }

        public AstListNode(IAstNode node1, IAstNode node2)
        {
            Add(node1);
            Add(node2);
        }

        /// <summary>
        /// Children are added straight to the list, so Clone does not flatten nested lists the way
        /// Add does.
        /// </summary>
        public override IAstNode Clone(System.Collections.Generic.IEnumerable<IAstNode> newChildren)
        {
            AstListNode node = new AstListNode();
            node.Children.AddRange(newChildren);
            return node;
        }

        /// <summary>
        /// Adding a list adds its children rather than the list itself; so adding [a,b] and c gives
        /// [a,b,c], not [[a,b],c].
        /// </summary>
        public void Add(IAstNode node)
        {
            if (node.NodeType == AstNodeType.List) // Flatten the List
            {
                Children.AddRange(node.Children);
            }
            else
            {
                Children.Add(node);
            }
        }

        public override AstNodeType NodeType
        {
            get { return AstNodeType.List; }
        }

        public override XElement ToXml()
        {
            XElement listElement = new XElement("List");
            listElement.Add(Children.Select(c => c.ToXml()));
            return listElement;
        }

        public override string ToDebugString()
        {
            return Children.Select(c => c.ToDebugString()).JoinWithDelimiter("[", ",", "]");
        }

        public override string ToString()
        {
            return Children.Select(c => c.ToString()).JoinWithDelimiter("[", ",", "]");
        }
    }
}
