/*
 * Represents a call in the expression tree: the node stores only the function's name, and its
 * inherited child list holds the argument nodes, so cloning, XML output and both text forms all
 * keep the arguments in the same order.
 */
using Sollavo.Core;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace Sollavo.Runtime.Calculation.Ast
{
    /// <summary>
    /// Function call node; its children are the arguments in order.
    /// </summary>
    public class AstFunctionNode : AstNode
    {
        private readonly string _functionName;

        public AstFunctionNode(string value)
        {
            _functionName = value;
        }

        public override IAstNode Clone(System.Collections.Generic.IEnumerable<IAstNode> newChildren)
        {
            // The clone keeps the name but takes its arguments only from newChildren, so passing
            // an empty sequence gives a call with no arguments.
            AstFunctionNode node = new AstFunctionNode(_functionName);
            node.Children.AddRange(newChildren);
            return node;
        }

        public override AstNodeType NodeType
        {
            get { return AstNodeType.Function; }
        }
        
        public override string FunctionName
        {
            get { return _functionName; }
        }

        public override XElement ToXml()
        {
            // Each argument becomes a nested element inside "Function", in child order.
            XElement applyElement = new XElement("Function", new XAttribute("Name", _functionName));
            applyElement.Add(Children.Select(c => c.ToXml()));
            return applyElement;
        }

        public override string ToDebugString()
        {
            // Renders as "NAME(arg1,arg2)"; with no arguments it gives "NAME()".
            return Children.Select(c => c.ToDebugString()).JoinWithDelimiter(_functionName + "(", ",", ")");
        }

        public override string ToString()
        {
            // Same shape as the debug form but built from each argument's ToString, so a call
            // named SUM over a and b renders as "SUM(a,b)".
            return Children.Select(c => c.ToString()).JoinWithDelimiter(_functionName + "(", ",", ")");
        }
    }
}
