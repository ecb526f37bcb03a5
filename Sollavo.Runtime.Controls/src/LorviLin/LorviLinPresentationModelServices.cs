using Sollavo.Runtime.Presentation;
using Sollavo.Runtime.Structure.Forms.Masters;
using Sollavo.Runtime.UI.ViewModel.Sheet;

namespace Sollavo.Runtime.Controls.LorviLin
{
    /// <summary>
    /// SollavoPro version of IPresentationModelServices. Uses the FormMasterRepository to load
    /// create sheet presentations.
    /// </summary>
    public class LorviLinPresentationModelServices : IPresentationModelServices
    {
        #region Construction
        /// <summary>
        /// Constructor.
        /// </summary>
        public LorviLinPresentationModelServices(IFormMasterRepository mastersRepository)
        {
            _mastersRepository = mastersRepository;
        }
        #endregion Construction

        /// <summary>
        /// Returns the IFormPresentation for the identifier.
        /// </summary>
        public IFormPresentation GetFormPresentation(FormMasterId id)
        {
            // GetItem's result is used directly, so the id must name a master known to the
            // repository.
            return _mastersRepository.Masters.GetItem(id).LoadFormPresentation();
        }

        /// <summary>
        /// Returns the SheetPresentation for the identifier given.
        /// </summary>
        public ISheetPresentation GetSheetPresentation(FormMasterId formId, string sheetName)
        {
            // A null form presentation gives a null sheet instead of an exception.
            IFormPresentation form = GetFormPresentation(formId);
            if (form == null) return null;
            // The sheet is looked up by name within the loaded form.
            return form.Sheets.GetItem(sheetName);
        }

        readonly IFormMasterRepository _mastersRepository;
    }
}
