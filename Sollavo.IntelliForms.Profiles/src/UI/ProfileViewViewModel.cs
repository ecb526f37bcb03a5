/*
 * Backs a profile editing view. The constructor creates a formset view model for the product year,
 * keeps its formset and builds a start-cell processor over that view model. One of the two Init
 * overloads must run next: it either loads existing form data for editing or adds a new form for a
 * profile type. Both add the main form and a "_PROFILE" mapping form, make sheet "1" of the main
 * form active, and move to the start cell. ValidProfileData commits any pending edit before it
 * checks the required name cells.
 */
using System;
using System.Linq;
using Sollavo.IntelliForms.BaseModels;
using Sollavo.IntelliForms.Infrastructure;
using Sollavo.IntelliForms.Forms.Storage;
using Sollavo.IntelliForms.Forms;
using Sollavo.Metadata;
using Sollavo.Runtime.Structure.Forms;
using Sollavo.Runtime.Structure.Forms.Data;
using Sollavo.Runtime.UI.ViewModel;
using Sollavo.IntelliForms.BaseModels.Interfaces.Forms;
using Sollavo.Runtime.Presentation;

namespace Sollavo.IntelliForms.Profiles.UI
{
	public class ProfileViewViewModel : BaseModel, IDisposable
	{
		private readonly IIfStartCellProcessor _startCellProcessor;
		private IForm _addedForm;
		private string _title;
		private IIfFormsetViewModel _formsetViewModel;
		private ProfileTypes _profileType;

		public string Title
		{
			get { return _title; }
			private set
			{
				_title = value;
				OnPropertyChanged(nameof(Title));
			}
		}
		public IFormset Formset { get; private set; }
		public ProfileTypes ProfileType => _profileType;

		public IIfFormsetViewModel FormsetViewModel
		{
			get { return _formsetViewModel; }
			private set
			{
				_formsetViewModel = value;
				OnPropertyChanged(nameof(FormsetViewModel));
			}
		}

		/// <summary>
		/// Reads the form added by Init, so it throws NullReferenceException if Init has not run.
		/// </summary>
		public IFormData FormData => _addedForm.Data;

		public ProfileViewViewModel(IIfStartCellProcessorFactory startCellProcessorFactory,
			IIfFormsetViewModelFactory formsetViewModelFactory)
		{
			FormsetViewModel = formsetViewModelFactory.CreateFormsetViewModel(ApplicationConstants.ProductYear);
			Formset = FormsetViewModel.Formset;
			_startCellProcessor = startCellProcessorFactory.Create(FormsetViewModel);
		}

		public void Init(IFormData formData, IFormDescriptor profileDescriptor)
		{
			// The profile type comes from the descriptor, so the title reads, for example, "Edit
			// Business Profile".
			_profileType = profileDescriptor.GetValue<ProfileTypes>(ProfileDescriptor.ProfileTypeKey);
			Title = "Edit " + _profileType + " Profile";
			InitForms(() => Formset.AddForm(formData.MasterId, formData));
		}

		public void Init(ProfileTypes profileType)
		{
			_profileType = profileType;
			Title = "Add " + profileType + " Profile";
			InitForms(() => ProfilesFormHelper.AddForm(Formset, profileType));
		}

		public bool ValidProfileData()
		{
			// Committing first means the checks below see the value that is still being typed in
			// the active cell.
			if(FormsetViewModel.ActiveSheetView != null)
				FormsetViewModel.ActiveSheetView.CommitEdit();
			switch (_profileType)
			{
				case ProfileTypes.Individual:
					var indForm = Formset.GetForm("PROIND");
					var indFirstNameCell = indForm.GetCellByName("IndFFName");
					var indLastNameCell = indForm.GetCellByName("IndFLName");
					// A name cell counts as filled only if it exists and its text is not empty;
					// "Ann" with an empty last name fails.
					return IsValidForm() && indFirstNameCell != null && indFirstNameCell.Value.AsString != "" &&
					       indLastNameCell != null && indLastNameCell.Value.AsString != "";
				case ProfileTypes.Business:
					var bizForm = Formset.GetForm("PROBUS");
					var bizNameCell = bizForm.GetCellByName("CompanyName");
					return IsValidForm() && bizNameCell != null && bizNameCell.Value.AsString != "";
				case ProfileTypes.Preparer:
					var prepForm = Formset.GetForm("PROPREP");
					var prepFirstNameCell = prepForm.GetCellByName("PrepFName");
					var prepLastNameCell = prepForm.GetCellByName("PrepLName");
					return IsValidForm() && prepFirstNameCell != null && prepFirstNameCell.Value.AsString != "" &&
					       prepLastNameCell != null && prepLastNameCell.Value.AsString != "";
				default:
					// Any other profile type is never valid.
					return false;
			}
		}

		private bool IsValidForm()
		{
			// The committed entry in the active cell must pass validation.
			var sheetView = FormsetViewModel.ActiveSheetView;
			// With no active sheet or cell there is nothing to reject, so this returns true.
			return sheetView == null || sheetView.ActiveCellView == null || sheetView.ActiveCellView.IsValid;
		}

		private void InitForms(Func<IForm> addForm)
		{
			//Add main form
			_addedForm = addForm();
			//Add cell mapping form
			var mappingForm = Formset.AddForm("_PROFILE");
			// A null from either add means this profile type has no form, so Init throws.
			if (_addedForm == null || mappingForm == null)
				throw new ArgumentException("Profile type not supported");
			//Set active form
			FormsetViewModel.ActiveFormView = FormsetViewModel.FormViews.FirstOrDefault(f => f.Form == _addedForm);
			// If no view wraps the added form, the active sheet is left as it was.
			if (FormsetViewModel.ActiveFormView != null)
				FormsetViewModel.ActiveSheetView =
					FormsetViewModel.ActiveFormView.SheetViews.FirstOrDefault(s => s.Name.Equals("1"));
			// Called last, after the form and sheet are active.
			_startCellProcessor.GotoStartCell();
		}

		/// <summary>
		/// Built from the current title, for example "New Profile;F1-Add Individual Profile".
		/// </summary>
		public string HelpKeyword => "New Profile;F1-" + _title;

		public void Dispose()
        {
			// The processor built over the view model is disposed first, then the formset, then
			// the view model.
			_startCellProcessor.Dispose();
			Formset.Dispose();
			FormsetViewModel.Dispose();
        }
	}
}
