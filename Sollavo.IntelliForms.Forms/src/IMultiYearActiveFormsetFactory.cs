/*
 * Creates the formset with a given id for a given year.
 */
using Sollavo.Runtime.Structure.Forms;
using Sollavo.Runtime.Structure.Forms.Client;

namespace Sollavo.IntelliForms.Forms
{
    public interface IMultiYearActiveFormsetFactory
    {
        IFormset Create(int year, FormsetId id);
    }
}
