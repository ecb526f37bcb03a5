/*
 * Extends an unqualified cell reference with Form and FormOrSheet qualifiers and reports itself as
 * an explicit cell. Its text and XML both come from passing the two qualifiers and the inherited
 * cell text to MatrixReferenceParser.BuildRef.
 */
using System.Xml.Linq;
using Sollavo.Core.Matrix;

namespace Sollavo.Runtime.Calculation.Ast
{
    public class AstCellReference : AstLocalCellReference
    {
        public string Form; // form or null
        public string FormOrSheet; // form of if null, signifies sheet

        public override AstReferenceType ReferenceType
        {
            get { return AstReferenceType.ExplicitCell; }
        }

        public override string ToString()
        {
            return MatrixReferenceParser.BuildRef(Form, FormOrSheet, base.ToString());
        }

        public override XElement ToXml()
        {
            return new XElement("ExplicitCell", ToString());
        }
    }
}
