/*
 * Wraps a stored form as a selectable item, with settable Id, Name, Type and ClientFolder text
 * that the constructor leaves unset.
 */
using Sollavo.Core.Model;
using Sollavo.IntelliForms.Forms.Storage;

namespace Sollavo.IntelliForms.TaxManager
{
    public class SelectableForm : Selectable<IAsyncStoredForm>
    {
        public SelectableForm(IAsyncStoredForm item) : base(item)
        {
        }

        #region properties
        public string Id { get; set; }
        public string Name { get; set; }
        public string Type { get; set; }
        public string ClientFolder { get; set; }
        #endregion
    }
}
