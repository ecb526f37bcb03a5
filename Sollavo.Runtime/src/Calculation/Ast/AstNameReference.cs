/*
 * Extends an unqualified name reference with Form and FormOrSheet qualifiers and reports the
 * ExplicitName type. Its text comes from passing both qualifiers and the bare Name to
 * MatrixReferenceParser.BuildRef.
 */
using System.Xml.Linq;
using Sollavo.Core.Matrix;

namespace Sollavo.Runtime.Calculation.Ast
{
    public class AstNameReference : AstLocalNameReference
    {
        public string Form; // form or null
        public string FormOrSheet; // form of if null, signifies sheet

        public override AstReferenceType ReferenceType
        {
            get { return AstReferenceType.ExplicitName; }
        }

        public override string ToString()
        {
            return MatrixReferenceParser.BuildRef(Form, FormOrSheet, base.ToString());
        }

        public override XElement ToXml()
        {
            return new XElement("ExplicitName", ToString());
        }
    }
}
