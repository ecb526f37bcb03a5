/*
 * Holds an unqualified name reference. The Name field is used directly both as its text and as the
 * content of its LocalName XML element.
 */
using System.Xml.Linq;

namespace Sollavo.Runtime.Calculation.Ast
{
    public class AstLocalNameReference : AstReference
    {
        public string Name;

        public override string ToString()
        {
            return Name;
        }

        public override AstReferenceType ReferenceType
        {
            get { return AstReferenceType.LocalName; }
        }

        public override XElement ToXml()
        {
            return new XElement("LocalName", Name);
        }
    }
}
