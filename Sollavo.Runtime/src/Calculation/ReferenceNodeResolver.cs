/*
 * Maps a reference to the calculation node that stands for it by switching on the reference type
 * and casting to the matching class. Nodes are created through the node list as needed.
 */
using System;
using Sollavo.Core.Matrix;
using Sollavo.Runtime.Calculation.Reference;
using Sollavo.Runtime.Structure.Forms.Active.Standard;

namespace Sollavo.Runtime.Calculation
{
    public static class ReferenceNodeResolver
    {
        public static CalculationNode Resolve(CalculationNodeList nodeList, IReference reference)
        {
            // Each case casts to the class that goes with its type, so a reference whose type and
            // class disagree throws InvalidCastException. Simple and unknown types throw as well.
            switch (reference.ReferenceType)
            {
                case ReferenceType.Indirect:
                    // As long as there's no actual node yet, we use IndirectRef itself as the node.
                    return ((IHasCalculationNode) reference).MakeCalculationNode(nodeList);
                case ReferenceType.MatrixCell:
                    var cellRef = (CellReference) reference;
                    var cell = cellRef.CellRef;
                    return cell.MakeCalculationNode(nodeList);
                case ReferenceType.MatrixRange:
                    var rangeRef = (RangeReference) reference;

                    var sheet = rangeRef.Sheet;
                    var range = (MatrixRange) rangeRef.Position;

                    // The sheet builds a node for the whole range in nodeList.
                    var rangeNodeInfo = sheet.MakeRangeNode(nodeList, range);
                    
                    // always return the RangeNode and not the underlying cell node
                    return rangeNodeInfo.Node;
                case ReferenceType.Simple:
                    throw new NotImplementedException();
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

    }
}
