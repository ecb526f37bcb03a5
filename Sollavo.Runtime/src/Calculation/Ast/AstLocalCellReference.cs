/*
 * Represents a single cell reference with no form or sheet qualifier. Its text and its LocalCell
 * XML element both come from the Cell field's ToString.
 */
using System.Xml.Linq;
using Sollavo.Core.Matrix;
using Sollavo.Runtime.Calculation.Values;

namespace Sollavo.Runtime.Calculation.Ast
{
    public class AstLocalCellReference : AstReference
    {
        public CellPosWithAboluteInformation Cell;

        public override string ToString()
        {
            return Cell.ToString();
        }

        public override AstReferenceType ReferenceType
        {
            get { return AstReferenceType.LocalCell; }
        }

        public override XElement ToXml()
        {
            return new XElement("LocalCell", ToString());
        }
    }
}
