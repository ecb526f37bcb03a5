using Sollavo.Core.Matrix.Tables;

namespace Sollavo.Runtime.Calculation.Values.Tables
{
    /// <summary>
    /// A calculated array seen as a 1-based table of runtime elements with named columns.
    /// </summary>
    public interface ITable : IMatrixTable<ITableElement>
    {
    }

    /// <summary>
    /// One element of a table: a runtime element that knows its position.
    /// </summary>
    public interface ITableElement : IRuntimeElement, IMatrixTableElement
    {
    }
}
