using System;
using Sollavo.Runtime.Structure.Forms.Client;
using Sollavo.Runtime.Structure.Forms.Data;

namespace Sollavo.Taxes
{
    /// <summary>
    /// Makes a copy of a formset; the callback may edit the copy's data before it is built and
    /// cancels the copy by returning false.
    /// </summary>
    public interface IFormsetDuplicator<TFormset>
    {
        TFormset Duplicate(TFormset original, Func<FormsetId, IFormsetData, bool> updateDuplicatedReturn);
    }
}
