using Sollavo.IntelliForms.TaxManager.UI;

namespace Sollavo.IntelliForms.TaxManager
{
    /// <summary>
    /// A factory class that creates views for tax managers.
    /// </summary>
    public interface ITaxManagerViewFactory
    {
        /// <summary>
        /// Creates the view for the given tax year.
        /// </summary>
        public TaxManagerView CreateView(int year);
    }
}
