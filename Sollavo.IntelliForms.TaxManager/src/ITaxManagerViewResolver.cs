using Sollavo.IntelliForms.TaxManager.UI;

namespace Sollavo.IntelliForms.TaxManager
{
    /// <summary>
    /// A class which resolves which tax manager view
    /// to use with a given view model.
    /// </summary>
    public interface ITaxManagerViewResolver
    {
        /// <summary>
        /// Picks the view that matches the given view model.
        /// </summary>
        public TaxManagerView Resolve(TaxManagerViewModel model);
    }
}
