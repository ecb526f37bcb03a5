/*
 * Base for AST node types. Each node owns a child list and must supply its node type, cloning, and
 * XML and debug renderings. ReferenceValue, ConstantValue and FunctionName throw
 * InvalidOperationException unless a subclass overrides them, so callers should check NodeType
 * before reading one.
 */
using System.Collections.Generic;
using System.Xml.Linq;
using Sollavo.Core.Values;

namespace Sollavo.Runtime.Calculation.Ast
{
    public abstract class AstNode : IAstNode
    {
        private readonly List<IAstNode> _children = new List<IAstNode>();

        public abstract IAstNode Clone(IEnumerable<IAstNode> newChildren);

        /// <summary>
        /// Returns the list itself, not a copy, so Clone implementations and AstListNode.Add fill
        /// it directly.
        /// </summary>
        public IList<IAstNode> Children
        {
            get { return _children; }
        }

        public abstract AstNodeType NodeType { get; }

        public int NodeCount { get; set; }

        public virtual AstReference ReferenceValue
        {
            get { throw new System.InvalidOperationException("ReferenceValue not supported for this node type"); }
        }

        public virtual Variant ConstantValue
        {
            get { throw new System.InvalidOperationException("ConstantValue not supported for this node type"); }
        }

        public virtual string FunctionName
        {
            get { throw new System.InvalidOperationException("FunctionName not supported for this node type"); }
        }

        public abstract XElement ToXml();

        public abstract string ToDebugString();
    }
}
