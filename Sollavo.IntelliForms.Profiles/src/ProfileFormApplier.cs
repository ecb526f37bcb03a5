using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Configuration;
using System.Globalization;
using System.Linq;
using Sollavo.Core;
using Sollavo.Core.Diagnostics;
using Sollavo.Core.Matrix;
using Sollavo.IntelliForms.Forms;
using Sollavo.IntelliForms.Infrastructure;
using Sollavo.IntelliForms.Infrastructure.Interfaces;
using Sollavo.Runtime.Calculation.Values;
using Sollavo.Runtime.Structure.Forms;
using Sollavo.Runtime.Structure.Forms.Active;
using Sollavo.Runtime.Structure.Forms.Client;
using Sollavo.Runtime.Structure.Forms.Common;
using Sollavo.Runtime.Structure.Forms.Masters;

namespace Sollavo.IntelliForms.Profiles
{
	[Export(typeof(IProfileFormApplier))]
	public class ProfileFormApplier : IProfileFormApplier
	{
		private static readonly ILog Logger = LogFactory.GetCurrentClassLogger();

		[ImportingConstructor]
		public ProfileFormApplier(IMultiYearFormsetFactory formsetFactory, IMultiYearFormMasterRepository multiYearFormMasterRepository)
		{
			_formsetFactory = formsetFactory;
			_multiYearFormMasterRepository = multiYearFormMasterRepository;
		}

		public void ApplyProfileToForms(IEnumerable<Tuple<IForm, ApplyProfileToOptions>> forms, IForm profileForm,
			string profileType)
		{
			List<Tuple<IForm, ApplyProfileToOptions>> businessProfilesForms =
				new List<Tuple<IForm, ApplyProfileToOptions>>();
			List<Tuple<IForm, ApplyProfileToOptions>> individualProfilesForms =
				new List<Tuple<IForm, ApplyProfileToOptions>>();

			foreach (Tuple<IForm, ApplyProfileToOptions> form in forms)
			{
				// Only business profiles sent to an IndividualProvider form with a true
				// BusinessProfilePrompt take the recipient path; every other pairing uses the
				// plain copy.
				if (profileType.Equals("Business") &&	//we only want to do this for business profiles
					CanApplyBusinessProfileOnForm(form.Item1) &&	//also, the form has to have a Business Profile prompt on it, to know where to apply the profile
					form.Item2 == ApplyProfileToOptions.IndividualProvider)
				{
					businessProfilesForms.Add(form);
				}
				else
				{
					individualProfilesForms.Add(form);
				}
			}

			// Each group is staged and applied separately because the two groups fill the hidden
			// form differently.
			CopyDataToHiddenAndApplyOnForms(businessProfilesForms, profileForm, profileType, CopyProfileDataToHiddenFormForRecipient);
			CopyDataToHiddenAndApplyOnForms(individualProfilesForms, profileForm, profileType, CopyProfileDataToHiddenForm);
		}

		private void CopyDataToHiddenAndApplyOnForms(IEnumerable<Tuple<IForm, ApplyProfileToOptions>> forms, IForm profileForm, string profileType, Action<IForm> copyToHiddenForm)
		{
			var formList = forms.ToList();
			if (!formList.Any() || profileForm == null)
			{
				//nothing to do
				return;
			}

			var destForm = formList.FirstOrDefault();
			// The hidden form is rebuilt for each group, so values from one group's staging do not
			// carry into the other.
			CreateProfileFormset(destForm?.Item1);

			copyToHiddenForm(profileForm);
			if (destForm != null)
			{
				// All destination updates share one batch on the first form's formset, which
				// assumes every form in the list belongs to that formset.
				using (destForm.Item1.Formset.BatchUpdate())
				{
					foreach (Tuple<IForm, ApplyProfileToOptions> tuple in formList)
					{
						ApplyProfileOnForm(tuple, profileType);
					}
				}
			}
			// A formset taken from a target form in debug mode is never closed here, only one this
			// class created.
			if (_hiddenProfileFormsetCreated)
			{
				_profileFormset.Close();
			}
		}

		public static bool CanApplyBusinessProfileOnForm(IForm form)
		{
			// A form without the prompt cell is treated as having the prompt off.
			var profilePromptCell = form.GetCellByName("BusinessProfilePrompt");

			return profilePromptCell != null && profilePromptCell.Value.AsBool;
		}

		private void ApplyProfileOnForm(Tuple<IForm, ApplyProfileToOptions> destForm, string profileType)
		{
			if (destForm == null)
			{
				return;
			}

			bool isSignatureForm = destForm.Item1.FormKey.IsSignatureForm;
			int yearToHydrate = destForm.Item1.MasterId.Year;

			// Year and DoUnderbar must be set and recalculated before the data map is read,
			// because the map values on the hidden form depend on them.
			ICell yearCell = _hiddenProfileForm.GetCellByName("Year");
			yearCell.SetUserEntry(yearToHydrate.ToString(CultureInfo.InvariantCulture));
			var underscore = _hiddenProfileForm.GetCellByName("DoUnderbar");
			underscore.SetUserEntry(isSignatureForm ? "TRUE" : "FALSE");

			_hiddenProfileForm.Formset.Recalculate();

			string dataMapCellName;
			Func<string, string> getDestCellName;
			var profilePromptCell = destForm.Item1.GetCellByName("BusinessProfilePrompt");
			bool isBusiness = false;
			if (profilePromptCell != null)
				isBusiness = profilePromptCell.Value.AsBool;

			var recipientNumCell = destForm.Item1.GetCellByName("ProfileNum");
			// the profile will have a recipient count of zero until it is used to apply to a recipient form.  After that it will have a count > 0.
			// For Business providers and recipients apply profile as Individual we do not want to apply this to the first recipient always.  We want to check each recipient for empty fields and add it there instead.  So in BusinessApplyToIndividual we need to go 
			// through the following if block where we set the apply record num to the next empty record.

			bool isIndividual = recipientNumCell != null && profileType.Equals("Individual") && !recipientNumCell.Value.IsEmpty && recipientNumCell.Value.AsInt32 > 0;
			int recipientRecordNum = -1;
			// Only a profile count above zero on an Individual apply, or a business prompt that is
			// not a Default business apply, goes to the recipient branch and uses RcpDataMap with
			// record-suffixed names.
			if ((!isIndividual && !isBusiness) ||
				(isBusiness && profileType.Equals("Business") && destForm.Item2.HasFlag(ApplyProfileToOptions.Default)))
			{
				// we are dealing with either the provider or recipient profile being applied to the companion form (Provider profile to Recipient or Recipient profile to Provider)
				//	or the Business Profile being applied to a Practitioner form
				dataMapCellName = "DataMap";
				getDestCellName = (string destCellName) => destCellName;
			}
			else
			{
				dataMapCellName = "RcpDataMap";
				recipientRecordNum = GetRecipientRecordNum(destForm.Item1, isSignatureForm);
				// Turns a map entry into a per-record cell name: any trailing '#' is dropped, then
				// "0" and the record number are added, so "RcpName#" for record 3 becomes
				// "RcpName03".
				getDestCellName = (string destCellName) => destCellName.TrimEnd('#') + "0" + recipientRecordNum;
			}

			var dataMapCell = _hiddenProfileForm.GetCellByName(dataMapCellName);

			if (dataMapCell == null)
				return;

			ISheet sheet = dataMapCell.Sheet;
			var cells = sheet.Cells.Where(c => c.Col == dataMapCell.Col).ToList();

			var masterRepo = _multiYearFormMasterRepository.GetRepository(_hiddenProfileForm.MasterId.Year);
			if (masterRepo == null)
				return;
			var profileMasterFormId = _hiddenProfileForm.MasterId;
			var master = masterRepo.Masters?.GetItem(profileMasterFormId);
			var formPresentation = master?.LoadFormPresentation();
			var formSheetPresentation = formPresentation?.Sheets.GetItem(sheet.Name);
			if (formSheetPresentation == null)
				return;

			// The name text sits one column right of the data map on signature forms and two
			// columns right otherwise; rows without text there are skipped.
			int col = dataMapCell.Col + (isSignatureForm ? 1 : 2);
			List<string> profileCells = new List<string>();
			foreach (ICell profCell in cells)
			{
				var matrixCell = formSheetPresentation.SpreadsheetCells?.GetItem(MatrixPos.Create(profCell.Row, col));
				string profileCellName = matrixCell?.GetFormattedText(false)?.Text;
				if (profileCellName == null)
					continue;

				string destCellName = getDestCellName(profileCellName);
				var destCell = destForm.Item1.GetCellByName(destCellName);
				if (destCell == null)
				{
					continue;
				}

				profileCells.Add(destCellName);
				// do not copy over 0 to the destination form, this results in many fields having unnecessary data entered
				// and for example, it can cause a recipient with no providers entered to show invalid because it will
				// copy over a 0 into one of the ProviderTypeCheckboxN cells in the Practitioner Credentials section,
				// making it think there is a practitioner that just needs a little info from the user.
				if (profCell.Value.AsString != "0")
				{
					destCell.SetUserEntry(profCell.Value);
				}
			}

			// update recipient record number tracking
			if (-1 != recipientRecordNum && recipientNumCell != null)
			{
				RuntimeValue data = destForm.Item1.VarSet.GetVariable("ProfileCells");
				ProfileCellsMultiRecordTracker tracker = new ProfileCellsMultiRecordTracker(data);
				// The tracker is zero-based while record numbers start at 1, so record 3 is stored
				// at index 2; the current ProfileNum count is passed along with it.
				tracker.InsertAt(recipientRecordNum - 1, profileCells, recipientNumCell.Value.AsInt32);
				destForm.Item1.VarSet.SetVariable("ProfileCells", tracker.ToRuntimeValue());
			}
		}

		private int GetRecipientRecordNum(IForm destForm, bool isSignatureForm)
		{
			// determine record number to put profile data
			var recipientNumCell = destForm.GetCellByName("ProfileNum");
			// An empty or missing ProfileNum counts as one record.
			int numRecords = 1;
			if (recipientNumCell != null && !recipientNumCell.Value.IsEmpty)
				numRecords = recipientNumCell.Value.AsInt32;

			var recordNumVar = destForm.VarSet.GetVariable("RcpApplyRecordNum");
			int recordNum = 1;
			// Once RcpApplyRecordNum is set, later applies step to the next record and wrap back
			// to 1 when the stored number reaches ProfileNum, so with 3 records the order is 2, 3,
			// 1, 2.
			if (recordNumVar != null && recordNumVar.IsSet)
			{
				// if >= number of entered records, just use first because we need to apply them somewhere
				if (recordNumVar.AsInt32 >= numRecords)
					recordNum = 1;
				else
					recordNum = recordNumVar.AsInt32 + 1;
				destForm.VarSet.SetVariable("RcpApplyRecordNum", recordNum);
			}
			else
			{
				// With no stored number, the first record whose identifying cells are all unset is
				// used. If none is empty the variable stays unset and record 1 is returned, so the
				// next call searches again.
				for (int i = 1; i <= numRecords; i++)
				{
					// check each record until one is blank
					if (!IsRecipientEmpty(destForm, i, isSignatureForm))
						continue;

					// we found one, apply here
					recordNum = i;
					destForm.VarSet.SetVariable("RcpApplyRecordNum", recordNum);
					break;
				}
			}

			return recordNum;
		}

		private bool IsRecipientEmpty(IForm destForm, int recNum, bool isSignatureForm)
		{
			var rcpName1Cell = isSignatureForm ? destForm.GetCellByName("RcpName0" + recNum) : destForm.GetCellByName("XRcpName0" + recNum);
			var rcpAdd1Cell = isSignatureForm ? destForm.GetCellByName("RcpAdd0" + recNum) : destForm.GetCellByName("XRcpAdd0" + recNum);
			var rcpCity1Cell = isSignatureForm ? destForm.GetCellByName("RcpCity0" + recNum) : destForm.GetCellByName("XRcpCity0" + recNum);
			var rcpState1Cell = isSignatureForm ? destForm.GetCellByName("RcpState0" + recNum) : destForm.GetCellByName("XRcpState0" + recNum);
			var rcpZip1Cell = isSignatureForm ? destForm.GetCellByName("RcpZip0" + recNum) : destForm.GetCellByName("XRcpZip0" + recNum);
			var rcpIdNum1Cell = isSignatureForm ? destForm.GetCellByName("RcpIDNum0" + recNum) : destForm.GetCellByName("XRcpIDNum0" + recNum);
			var rcpCityZip1Cell = isSignatureForm ? destForm.GetCellByName("RcpCityZip0" + recNum) : destForm.GetCellByName("XRcpCityZip0" + recNum);

			// A record is empty only when every identifying cell is missing or has no user entry.
			// Calculated values are not checked.
			return (rcpName1Cell == null || rcpName1Cell.EnteredValue.IsUnset) &&
			       (rcpAdd1Cell == null || rcpAdd1Cell.EnteredValue.IsUnset) &&
			       (rcpCity1Cell == null || rcpCity1Cell.EnteredValue.IsUnset) &&
			       (rcpState1Cell == null || rcpState1Cell.EnteredValue.IsUnset) &&
			       (rcpZip1Cell == null || rcpZip1Cell.EnteredValue.IsUnset) &&
			       (rcpIdNum1Cell == null || rcpIdNum1Cell.EnteredValue.IsUnset) &&
			       (rcpCityZip1Cell == null || rcpCityZip1Cell.EnteredValue.IsUnset);
		}

		private static bool DebugProfileApply()
		{
			return ConfigurationManager.AppSettings.AllKeys.Contains("DebugProfileApply") &&
			       ConfigurationManager.AppSettings.Get("DebugProfileApply").EqualsIgnoreCase("true");
		}

		private void CreateProfileFormset(IForm form)
		{
			_hiddenProfileForm = null;
			// The DebugProfileApply setting reuses the target's own formset and any _PROFILE form
			// already in it instead of building a hidden formset.
			if (DebugProfileApply() && form != null)
			{
				// reuse existing form and use the provider/recipient selector that it provides, to help debug form
				_profileFormset = form.Formset;
				_hiddenProfileForm =
					_profileFormset.FindForm(f => f.MasterId.Name.EqualsIgnoreCase("_PROFILE"));
			}
			else
			{
				_hiddenProfileFormsetCreated = true;
				// The new formset is created with updates and recalculation suppressed; the copy
				// methods call Update once after all cells are staged.
				_profileFormset = _formsetFactory.Create(ApplicationConstants.ProductYear, FormsetFactoryCreateFlags.SuppressUpdate | FormsetFactoryCreateFlags.SuppressRecalculate);
			}
			if (_hiddenProfileForm == null)
			{
				_hiddenProfileForm = _profileFormset.AddForm("_PROFILE");
			}
		}
		private void CopyProfileDataToHiddenForm(IForm profileForm)
		{
			List<ICell> profileCells = profileForm.GetSheet("1").Cells.ToList();
			foreach (var profileCell in profileCells)
			{
				if (profileCell?.CalculatedValue == null)
				{
					continue;
				}

				if (profileCell.DataBindingName == null)
				{
					Logger.Error($"{profileForm.MasterName} has cell with name = '{profileCell.GetCellName()}' and position = '{profileCell.Position}' without a data binding name.");
					continue;
				}

				// Cells whose binding name starts with "ZZZ" are never staged.
				if (profileCell.DataBindingName.Segment.Value.ToString().StartsWith("ZZZ")) //If profile cell name starts wth "ZZZ"
				{
					continue;
				}
				var hiddenFormCell = _hiddenProfileForm.GetCellByName(profileCell.DataBindingName.Segment.Value.ToString());
				if (hiddenFormCell == null)
				{
					continue;
				}
				// An empty profile value is staged as an empty string, so a value left over on a
				// reused debug form is cleared.
				hiddenFormCell.SetUserEntry(profileCell.Value.IsEmpty ? "" : profileCell.Value);
			}
			_hiddenProfileForm.Formset.Update();
		}

		private void CopyProfileDataToHiddenFormForRecipient(IForm profileForm)
		{
			List<ICell> profileCells = profileForm.GetSheet("1").Cells.ToList();
			foreach (var profileCell in profileCells)
			{
				if (profileCell?.CalculatedValue == null)
				{
					continue;
				}

				if (profileCell.DataBindingName == null)
				{
					continue;
				}

				if (profileCell.DataBindingName.Segment.Value.ToString().StartsWith("ZZZ"))
				{
					continue;
				}

				var hiddenFormCell = _hiddenProfileForm.GetCellByName(profileCell.DataBindingName.Segment.Value.ToString());
				if (hiddenFormCell == null)
				{
					continue;
				}

				var profileFormValue = profileCell.DataBindingName.Segment.Value;
				// Only the six company fields are staged for recipients, and they are mapped to
				// the individual name, address and ID cells.
				if (!profileFormValue.Equals("CompanyName") &&
				    !profileFormValue.Equals("CompanyAddress") &&
				    !profileFormValue.Equals("CompanyCity") &&
				    !profileFormValue.Equals("CompanyState") &&
				    !profileFormValue.Equals("CompanyZipCode") &&
				    !profileFormValue.Equals("CompanyIDNum"))
				{
					continue;
				}

				if (profileFormValue.Equals("CompanyName"))
				{
					SetHiddenCell("IndFFName", profileCell.Value);
					// The company name fills the first-name cell and the other name parts are
					// cleared, so a business appears as a single name.
					SetHiddenCell("IndFMName", "");
					SetHiddenCell("IndFLName", "");
					SetHiddenCell("IndFLSName", "");
				}
				
				if (profileFormValue.Equals("CompanyAddress"))
					SetHiddenCell("IndStreet", profileCell.Value);
				if (profileFormValue.Equals("CompanyCity"))
					SetHiddenCell("IndCity", profileCell.Value);
				if (profileFormValue.Equals("CompanyState"))
					SetHiddenCell("IndState", profileCell.Value);
				if (profileFormValue.Equals("CompanyZipCode"))
					SetHiddenCell("IndZip", profileCell.Value);
				if (profileFormValue.Equals("CompanyIDNum"))
					SetHiddenCell("IndFrIDNum", profileCell.Value);
			}
			_hiddenProfileForm.Formset.Update();
		}

		private void SetHiddenCell(string hiddenCellName, RuntimeValue value)
		{
			var hiddenCell = _hiddenProfileForm.GetCellByName(hiddenCellName);
			if (hiddenCell == null)
				return;
			hiddenCell.SetUserEntry(value);
		}

		private IFormset _profileFormset;
		private IForm _hiddenProfileForm;
		private bool _hiddenProfileFormsetCreated;
		private readonly IMultiYearFormsetFactory _formsetFactory;
		private readonly IMultiYearFormMasterRepository _multiYearFormMasterRepository;
	}
}
