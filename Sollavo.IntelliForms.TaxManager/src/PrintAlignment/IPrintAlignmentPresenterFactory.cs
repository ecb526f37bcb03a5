using Sollavo.Runtime.UI.ViewModel;

namespace Sollavo.IntelliForms.TaxManager.PrintAlignment
{
    /// <summary>
    /// A class responsible for creating instances
    /// of print alignment presenters.
    /// </summary>
    public interface IPrintAlignmentPresenterFactory
    {
        /// <summary>
        /// Creates a new presenter instance using the
        /// given parameters as inputs.
        /// </summary>
        /// <param name="form">The form to use as the base of the presenter.</param>
        /// <param name="sheetName">The name of the sheet that the presenter appears on.</param>
        /// <returns>The presenter that was created.</returns>
        public IPrintAlignmentPresenter Create(IFormViewModel form, string sheetName);
    }
}
