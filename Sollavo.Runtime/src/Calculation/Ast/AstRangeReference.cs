/*
 * Extends an unqualified range reference with Form and FormOrSheet qualifiers and reports the
 * ExplicitRange type. Its text comes from passing both qualifiers and the "Cell1:Cell2" text to
 * MatrixReferenceParser.BuildRef.
 */
using System.Xml.Linq;
using Sollavo.Core.Matrix;

namespace Sollavo.Runtime.Calculation.Ast
{
    public class AstRangeReference : AstLocalRangeReference
    {
        public string Form; // form or null
        public string FormOrSheet; // form of if null, signifies sheet

        public override AstReferenceType ReferenceType
        {
            get { return AstReferenceType.ExplicitRange; }
        }

        public override string ToString()
        {
            return MatrixReferenceParser.BuildRef(Form, FormOrSheet, base.ToString());
        }

        public override XElement ToXml()
        {
            return new XElement("ExplicitRange", ToString());
        }
    }
}
