using System;

namespace Sollavo.Runtime.Calculation.Formulas
{
    /// <summary>
    /// A formula visitor that needs no context; its visits take UnusedType.Value.
    /// </summary>
    public interface IFormulaVisitor : IFormulaVisitor<UnusedType>
    {
    }
}
