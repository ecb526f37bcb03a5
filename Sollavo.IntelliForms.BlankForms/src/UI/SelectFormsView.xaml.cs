/*
 * Code-behind for the forms list. It follows the current SelectFormsViewModel through
 * DataContextChanged, unhooking the old model's events and forms-opened subscription and hooking
 * the new model's. After hooking, it queues a reset that can clear all filters and sets the agency
 * filter to the preferred default state. Its handlers keep the Approved column, the scroll
 * position, the selected-forms filter and the model's selection in step. A double-click pushes
 * "Double Click" onto the model's open stream.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Prism.Commands;
using Sollavo.Core.Diagnostics.Metrics.EventMetrics;
using Sollavo.IntelliForms.BaseModels;
using Sollavo.IntelliForms.Forms.Components.UI.FilterStack;
using Sollavo.Taxes.Structure.Forms.Masters;
using Sollavo.UI.Wpf.Extensions;
using Sollavo.UI.Wpf.UI.FilterStack;

namespace Sollavo.IntelliForms.BlankForms.UI
{
	public partial class SelectFormsView : UserControl
	{
		public SelectFormsViewModel ViewModel => DataContext as SelectFormsViewModel;

		public SelectFormsView()
		{
			InitializeComponent();

			// The DataContextChanged lambda captures this local, so it lives across changes and
			// holds the subscription of the latest model.
			var subscription = default(IDisposable);

			DataContextChanged += (_, a) =>
			{
				if (a.OldValue is SelectFormsViewModel oldModel)
				{
					oldModel.HandleAgencyReset -= ResetStateFilterToDefault;
					oldModel.HandleChooseState -= HandleChooseState;
					// The subscription is disposed only when the old value was a
					// SelectFormsViewModel.
					subscription?.Dispose();
				}

				if (!(a.NewValue is SelectFormsViewModel model))
				{
					return;
				}
				model.HandleAgencyReset += ResetStateFilterToDefault;
				model.HandleChooseState += HandleChooseState;
				subscription = model.FormsOpened.Subscribe(OnFormsOpened);

				// The reset is queued on the dispatcher. It reads ViewModel again when it runs, so
				// it uses whatever context is current then, and the null check covers a context
				// cleared in the meantime.
				Dispatcher.BeginInvoke((Action)(() =>
				{
					if (ViewModel != null && ViewModel.Preferences.GetValue<bool>(BlankFormsMetadataKeys.ResetBlankFormsFilter)) FilterStack.DeactivateFilters(Enumerable.Empty<IFilter>());
					ResetStateFilterToDefault(null, null);
				}));
			};

			InputBindings.Add(new KeyBinding(
				new DelegateCommand<object>(_ => FindFilter.InputElement.Focus()), Key.F, ModifierKeys.Control));
		}

		private void FilterStackFilterChanged(object sender, EventArgs<FilterChangeSource> e)
		{
			if (ViewModel != null)
			{
				// Hidden means the column is removed by header. Otherwise ApprovedColumn is added
				// only if the list has a GridView and no "Approved" header yet, which avoids
				// duplicates. Either early return below also skips the scroll to the top.
				if (!ViewModel.ShowApprovalColumn) FormsList.RemoveColumn(new List<string> { "Approved" });
				else
				{
					if (!(FormsList.View is GridView view)) return;
					var hasColumn = view.Columns.Any(c => c.Header.Equals("Approved"));
					if (hasColumn) return;
					view.Columns.Add(ApprovedColumn);
				}
			}

			if (FormsList != null)
			{
				ScrollListViewToTop();
			}
		}

		private void HandleChooseState(object sender, EventArgs args)
		{
			AgencyFilterSection.FocusStateSelector();
		}

		public void ResetStateFilterToDefault(object sender, EventArgs args)
		{
			try
			{
				// DisableFilter stays true while SelectedAgency changes, and finally restores it
				// even on an exception. With no model, the agency becomes the empty string.
				AgencyFilterSection.DisableFilter = true;
				AgencyFilterSection.SelectedAgency = ViewModel != null ? ViewModel.Preferences.GetValue<string>(BlankFormsMetadataKeys.DefaultState) : "";
			}
			finally
			{
				AgencyFilterSection.DisableFilter = false;
			}
		}

		private void FormsListOnSelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			// When rows are deselected while the selected-forms filter is active, the view's
			// filter is assigned again and FilteredItems is refilled from the view.
			if (e.RemovedItems.Count > 0 && SelectedFormsFilter.IsActive)
			{
				FilterStack.ReturnsView.Filter = FilterStack.Filter;
				FilterStack.FilteredItems.ClearAndAddRange(FilterStack.ReturnsView.Cast<object>());
			}

			ViewModel.OnSelectedItemsChanged();
		}

		private void SelectedFormsFilterChanged(object sender, EventArgs<FilterChangeSource> e)
		{
			if (!(sender is PropertyFilter filter))
			{
				return;
			}
			// Only a filter that has become active is passed on; a deactivation does nothing here.
			if (filter.IsActive)
			{
				FilterStack.DeactivateFilters(filter);
			}
		}

		private void OnFormsOpened(SelectFormsViewModel model)
		{
			if (model.Preferences.GetValue<bool>(BlankFormsMetadataKeys.ResetBlankFormsFilter)) FilterStack.DeactivateFilters(Enumerable.Empty<IFilter>());
		}

		private void ScrollListViewToTop()
		{
			// The code expects the list's first visual child to be a Decorator wrapping a
			// ScrollViewer. Any other template shape leaves the scroll position unchanged.
			var childCount = VisualTreeHelper.GetChildrenCount(FormsList);
			if (childCount == 0) return;

			var child = VisualTreeHelper.GetChild(FormsList, 0);
			if (!(child is Decorator border)) return;

			if (border.Child is ScrollViewer scrollViewer)
			{
				scrollViewer.ScrollToTop();
			}
		}

		private void FormsListOnMouseDoubleClick(object sender, MouseButtonEventArgs e)
		{
			// The row item comes from the clicked element's DataContext, and clicks on anything
			// else are ignored. AddFormsDialogViewModel handles the pushed value as an open
			// labelled "Double Click".
			if (!(e.OriginalSource is FrameworkElement element)) return;
			if (!(element.DataContext is FormItemModel<TaxFormDescriptor> item)) return;

			item.IsSelected = true;
			ViewModel.OpenSelectedForms.OnNext("Double Click");
		}
	}
}
