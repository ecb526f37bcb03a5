/*
 * A mutable bag for a sheet name, the AST references and function names gathered for it, and a
 * formula count. The lists start empty and callers fill every field.
 */
using System.Collections.Generic;
using Sollavo.Runtime.Calculation.Ast;

namespace Sollavo.Runtime.Structure.Forms.Masters.Storage
{
    public class AstContextInfo
    {
        public readonly List<AstReference> References;
        public readonly List<string> Functions;
        public string SheetName;
        public int FormulaCount;

        public AstContextInfo()
        {
            References = new List<AstReference>();
            Functions = new List<string>();
        }
    }
}
