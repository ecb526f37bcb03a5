/*
 * Represents an unqualified range given by two corner cells. It is rendered as "Cell1:Cell2" both
 * as text and inside its LocalRange XML element.
 */
using System.Xml.Linq;
using Sollavo.Core.Matrix;
using Sollavo.Runtime.Calculation.Values;

namespace Sollavo.Runtime.Calculation.Ast
{
    public class AstLocalRangeReference : AstReference
    {
        public CellPosWithAboluteInformation Cell1;
        public CellPosWithAboluteInformation Cell2;

        /// <summary>
        /// A new range is built from the two corner positions on every read, so later changes to
        /// Cell1 or Cell2 show up in the next result.
        /// </summary>
        public MatrixRange Position
        {
            get { return new MatrixRange(Cell1.Position, Cell2.Position); }
        }

        public override AstReferenceType ReferenceType
        {
            get { return AstReferenceType.LocalRange; }
        }

        public override string ToString()
        {
            return Cell1 + ":" + Cell2;
        }

        public override XElement ToXml()
        {
            return new XElement("LocalRange", ToString());
        }
    }
}
