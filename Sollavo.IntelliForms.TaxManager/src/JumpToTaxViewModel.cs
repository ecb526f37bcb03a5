using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Input;

using Sollavo.IntelliForms.BaseModels.Interfaces.Forms;
using Sollavo.IntelliForms.Forms;
using Sollavo.Runtime;
using Sollavo.Runtime.Calculation.Values;
using Sollavo.Runtime.Structure.Forms;
using Sollavo.Runtime.Structure.Forms.Client;
using Sollavo.Runtime.Structure.Forms.Common;
using Sollavo.Runtime.Structure.Forms.Masters;
using Sollavo.Runtime.Structure.Forms.Masters.Storage;
using Sollavo.Runtime.UI.ViewModel;
using Sollavo.Runtime.UniformIds;
using Sollavo.Taxes.Structure.Forms.Masters;
using Sollavo.Utilities;
using Sollavo.Infrastructure;
using Sollavo.Infrastructure.Taxes;
using System.Linq.Expressions;

namespace Sollavo.IntelliForms.TaxManager
{
	public class JumpToTaxViewModel
	{
		private readonly IMultiYearFormMasterRepository _formMasterRepository;
		private readonly IFormPropertyResolver<TaxFormDescriptor> _formPropertyResolver;

		public IIfFormsetViewModelWrapper FormsetViewModelWrapper { get; private set; }
		public IIfFormsetViewModel FormsetViewModel => FormsetViewModelWrapper.FormsetViewModel;
		public int FormsetYear => FormsetViewModel.ActiveFormView.Form.MasterId.Year;

		/// <summary>
		/// Initialized to an empty handler, so raising the event never meets a null delegate.
		/// </summary>
		public event EventHandler<Sollavo.Infrastructure.ChooseDirectNavigationTargetEventArgs> ChooseDirectNavigationTarget = (_, e) => { };

		public JumpToTaxViewModel(IMultiYearFormMasterRepository formMasterRepository, IFormPropertyResolver<TaxFormDescriptor> formPropertyResolver, IIfFormsetViewModelWrapper formsetViewModelWrapper)
		{
			_formMasterRepository = formMasterRepository;
			_formPropertyResolver = formPropertyResolver;
			FormsetViewModelWrapper = formsetViewModelWrapper;
		}

		public void InitDataBindings(ObservableCollection<KeyBinding> keyBindings, ICommand command)
		{
			keyBindings.Add(new KeyBinding(command, new KeyGesture(Key.F6)));
		}

		public void JumpFromCurrentCell(object obj)
		{
			OnDirectNavigationRequested("JumpTo", FormsetViewModel.ActiveSheetView.ActiveCellView.Cell);
		}

		protected JumpToOption OnChooseDirectNavigationTarget(string directNavigationType, IEnumerable<JumpToOption> availableTargets)
		{
			var args = new ChooseDirectNavigationTargetEventArgs
			{
				AvailableTargets = availableTargets,
				DirectNavigationType = directNavigationType
			};
			ChooseDirectNavigationTarget(this, args);
			return args.SelectedTarget;
		}

		/// <remarks>
		/// If the source cell has none of the navigation targets vs. an empty set of
		/// the navigation targets, do nothing to the UI and return.
		/// </remarks>
		public void OnDirectNavigationRequested(string directNavigationType, ICell source)
		{
			// A cell without the "HasJumpTo" marker returns before any targets are gathered, so no
			// prompt appears.
			if (source == null || !FormsetViewModel.HasCellNavigationTargets(source, "HasJumpTo")) return;

			var targets = FormsetViewModel.GetCellNavigationTargets(source, directNavigationType);
			var sourceForm = GetSourceForm(source);
			// Each raw target can expand to several options, one per form instance. Options for
			// forms not yet in the formset are still listed, and ExistsInFormset is false for
			// them.
			var expandedTargets = targets
				.SelectMany(rawTarget => ExpandAlphas(rawTarget, sourceForm), (rawTarget, expanded) => new JumpToOption
				{
					Description = FormKeyToDescription(expanded.Form),
					DisplayName = FormKeyToDisplayName(expanded.Form),
					SheetName = FixSheetNameForDisplay(expanded.SheetName),
					ExistsInFormset = FormsetViewModel.Formset.GetForm(expanded.Form) != null,
					Target = expanded,
					Value = RuntimeValue.FromVariant(expanded.Value).AsString
				})
				.ToList();

			// A null result means either that there were no targets or that the user dismissed the
			// prompt. Both cases leave the UI unchanged.
			var selectedTarget = GetSelectedNavigationTarget(directNavigationType, expandedTargets);
			if (selectedTarget != null)
			{
				// Navigation only happens when the chosen form is already in the formset. Picking
				// a simulated instance does nothing here.
				NavigateTo(directNavigationType, selectedTarget);
			}
		}

		private static IForm GetSourceForm(ICell source)
		{
			return source?.Sheet?.Form;
		}

		/// <summary>
		/// Returns true if targetForm is a duplicate instance of the same form as sourceForm.
		/// We don't want to return a secondary instance of a duplicable form as a jump target.
		/// </summary>
		private static bool IsDuplicateOfSourceForm(IForm targetForm, IForm sourceForm)
		{
			// With no source form, nothing is treated as a duplicate. This happens when the cell
			// has no sheet or the sheet has no form.
			if (sourceForm == null) return false;

			// The key must share the table name with the source but differ from it, so the source
			// form itself still counts as a target while its sibling instances are dropped.
			return targetForm.FormKey.OriginalTableName == sourceForm.FormKey.OriginalTableName
				&& !targetForm.FormKey.Equals(sourceForm.FormKey);
		}

		/// <summary>
		/// This method handles the '{a}' conventions supported by the rule scripting layer
		/// for forms which are instantiated at runtime for primaries and dependents.
		/// It will generate all the 'a' forms which are missing from the document but are
		/// valid targets for navigation.
		/// </summary>
		private IEnumerable<NavigationTarget> ExpandAlphas(NavigationTarget target, IForm sourceForm)
		{
			var runtimeForms = FormsetViewModel.Formset.Forms
				.Where(f => f.FormKey.OriginalTableName == target.Form.OriginalTableName
						 && !IsDuplicateOfSourceForm(f, sourceForm))
				.ToList();
			// Forms already in the formset take priority. The repository descriptors are consulted
			// only when no instance of the table exists, and then each candidate is keyed as
			// instance 1.
			if (runtimeForms.Any())
			{
				var runtimeFormKeys = runtimeForms.Select(f => f.FormKey).ToList();
				if (target.IsJTD)
				{
					//If the first formkey in the list is a qualifying JTD form type, simulate some more by
					//repeatedly adding new instances until we hit one that doesn't exist, giving us effectively
					//an [aa-zz] runway to match the '{a}' convention supported by the script layer.
					var first = runtimeForms.First();
					// Only the first matching form decides whether an extra instance is offered,
					// and whether it can be duplicated depends on the amended state of the
					// formset.
					var canDuplicate = first.CanDuplicate(FormsetViewModel.IsAmended());
					if (canDuplicate)
					{
						int instance = 1;
						// Picks the lowest instance id not already taken among the matching forms.
						// For example, with ids 1, 2 and 4 present, the new key gets 3, which
						// gives one slot for a not-yet-created instance.
						while (runtimeFormKeys.Any(fk => fk.InstanceId == instance))
							instance++;

						runtimeFormKeys.Add(new FormKey(first.MasterName, first.TableName, instance));
					}
				}

				return runtimeFormKeys.Select(fk =>
					new NavigationTarget
					{
						Form = fk,
						CellId = target.CellId,
						SheetName = target.SheetName,
						ViewLocation = target.ViewLocation,
						Value = target.Value
					});
			}

			var repo = _formMasterRepository.GetManifestServer(FormsetYear).FormMasterMetadataRepository();
			return repo.Descriptors
				.Where(d => d.Metadata[FormMasterMetadata.TableName].AsString.EqualsIgnoreCase(target.Form.OriginalTableName))
				.Select(d =>
					new NavigationTarget
					{
						Form = new FormKey(d.Metadata[FormMasterMetadata.MasterName].AsString, d.Metadata[FormMasterMetadata.TableName].AsString, 1),
						CellId = target.CellId,
						SheetName = target.SheetName,
						ViewLocation = target.ViewLocation,
						Value = target.Value
					});
		}

		/// <summary>
		/// If a string sheet name consists solely of digits, then prefix with "Page".
		/// We want to display "Page 1" vs. "1", which is somewhat cryptic in isolation.
		/// </summary>
		private string FixSheetNameForDisplay(string sheetName)
		{
			// Null or blank names become an empty string, so nothing is shown for the page.
			if (sheetName.IsNullOrWhiteSpace()) return "";
			// Only an all-digit name gets the prefix. For example, "1" becomes "Page 1", while
			// "1A" stays as "1A".
			var digitsOnly = sheetName.All(c => Char.IsDigit(c));
			if (digitsOnly)
			{
				return "Page " + sheetName;
			}
			return sheetName;
		}

		private string FormKeyToFriendlyName(FormKey form)
		{
			if (form.IsSignatureForm)
			{
				var actualForm = FormsetViewModel.Formset.GetForm(form);
				// Drops the first character of the master name. When the signature form is not
				// present in the formset, the name comes from the form key instead.
				if (actualForm != null)
					return actualForm.MasterId.Name.Substring(1);
			}

			return form.Name;
		}

		private string FormKeyToDescription(FormKey form)
		{
			var taxFormDescriptor = new FormMasterId
			{
				Name = form.Name
			};

			// Check the Storage.FormDescription cell of forms we it's at hand.
			var actualForm = FormsetViewModel.Formset.GetForm(form);
			// A FormDescription cell on an existing form takes precedence over any metadata
			// lookup.
			if (actualForm != null)
			{
				var descriptionCell = actualForm.GetCellByName("FormDescription");
				if (descriptionCell != null)
				{
					// Primaries and dependents can set this to returns return dynamic instances.
					// Other taxes can use it as a hook to handled disambiguated display names in an even simpler fashion.
					return descriptionCell.Value.AsString;
				}
			}

			// If we're missing a description, also try the metadata of all forms.
			var description = _formPropertyResolver.ResolveDescription(taxFormDescriptor);
			// The all-forms lookup is used only when the direct lookup finds nothing. If both
			// fail, the final call falls back to the placeholder text.
			if (description == null)
			{
				var taxForm = _formPropertyResolver.ResolveDescriptionUsingAllForms(taxFormDescriptor);
				if (taxForm != null) return taxForm;
			}

			return _formPropertyResolver.ResolveDescription(taxFormDescriptor) ?? "<Form Not Installed>";
		}

		private string FormKeyToDisplayName(FormKey form)
		{
			var taxFormDescriptor = new FormMasterId
			{
				Name = form.Name
			};

			// If this form is participating in the formset, derive display name from the top form view only.
			var docFormView = FormsetViewModel.GetFormView(form);
			if (docFormView != null)
			{
				string displayName = docFormView.DisplayName;
				// The nickname is appended after " : " only when it is non-empty. For example, a
				// form with nickname "Spouse" is shown as "<name> : Spouse".
				if (!string.IsNullOrEmpty(docFormView.NickName))
					displayName += " : " + docFormView.NickName;

				return displayName;
			}

			// If we're missing a description, also try the metadata of all forms for a name.
			var description = _formPropertyResolver.ResolveDescription(taxFormDescriptor);
			if (description == null)
			{
				var taxForm = _formPropertyResolver.ResolveFormNameUsingAllForms(taxFormDescriptor);
				if (taxForm != null) return taxForm;
			}

			// When no description was resolved and the all-forms name lookup also failed, the name
			// comes from the form key itself rather than the menu name.
			return description == null ? FormKeyToFriendlyName(form) : _formPropertyResolver.ResolveFormMenuName(taxFormDescriptor);
		}

		private NavigationTarget GetSelectedNavigationTarget(string directNavigationType, IEnumerable<JumpToOption> targets)
		{
			int count = targets.Count();
			//0 results, just bail out.
			if (count == 0)
			{
				return null;
			}
			//1 result for 'JumpTo' is best-effort convenience, and we want to always go there.
			if (directNavigationType == "JumpTo" && count == 1)
			{
				return targets.Single().Target;
			}
			//Treat n targets uniformly via a UI prompt.
			var selected = OnChooseDirectNavigationTarget(directNavigationType, targets);
			return selected?.Target;
		}

		/// <summary>
		/// Navigates to the relevant target if its form exists in the formset.
		/// </summary>
		private void NavigateTo(string directNavigationType, NavigationTarget target)
		{
			var actualForm = FormsetViewModel.Formset.GetForm(target.Form);
			if (actualForm != null)
			{
				NavigateToSelectedTarget(directNavigationType, target, actualForm);
			}
		}

		/// <summary>
		/// It is now presumed that the inbound form and sheet actually exist as UI elements that
		/// can be operated on via their view interface.
		/// </summary>
		private void NavigateToSelectedTarget(string navigationType, NavigationTarget target, IForm actualForm)
		{
			// For "JumpTo", a view location is used only when it is a deep link. Otherwise the
			// code falls back to the sheet name or to the form's first sheet.
			if (target.ViewLocation != null && (navigationType != "JumpTo" || target.ViewLocation.IsDeepLink()))
			{
				FormsetViewModel.SetActiveViewLocation(target.ViewLocation);
			}
			else if (!string.IsNullOrEmpty(target.SheetName))
			{
				FormsetViewModel.SetActiveSheet(actualForm.FormKey, s => s.Name == target.SheetName);
			}
			else if (actualForm != null)
			{
				FormsetViewModel.SetActiveForm(actualForm.FormKey);

				//When navigating to the same form as we're in but with a different keyform, BAF-12570
				//Let the Form.SheetCommand do its thing and not force the activation of sheetviews[0] yet.
				//Optimally we should never get here with a null target.Keyform.
				var sheetView = FormsetViewModel.ActiveFormView.SheetViews.FirstOrDefault();
				// The active sheet is reassigned only when the first sheet view is not already
				// active, which avoids a redundant switch.
				if (sheetView != null && !sheetView.Name.Equals(FormsetViewModel.ActiveFormView.ActiveSheetView.Name))
				{
					FormsetViewModel.ActiveFormView.ActiveSheetView = sheetView;
				}
			}
		}
	}
}
