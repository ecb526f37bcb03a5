using Sollavo.Core;
using Sollavo.Core.Collections;
using Sollavo.Runtime.Calculation.Values;

namespace Sollavo.Runtime.Structure.Forms
{
    /// <summary>
    /// The data of a named cell (a variable) of a form, form set or sheet, known by its name.
    /// </summary>
    public interface INamedCellData : ICellData, IIdentifiable<string>, ISupportsKeyChange<string>
    {
    }
}
