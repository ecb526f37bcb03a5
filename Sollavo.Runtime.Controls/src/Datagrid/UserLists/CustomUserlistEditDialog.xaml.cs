/*
 * Code-behind for a WPF dialog that edits a custom user list through a view model and lets the
 * user start from scratch or load a saved template. The template selection and radio-button
 * handlers are attached only after Loaded. Two flags make the selection handler skip changes the
 * code itself makes: _isManagingTemplates, held while the manage-templates dialog is open, and the
 * view model's IsManualSelectionInProgress. The top and bottom expanders split the grid, and
 * collapsing one reopens the other.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Sollavo.UI.Wpf;
using Sollavo.UI.Wpf.DataGrid;
using Sollavo.UI.Wpf.UI;

namespace Sollavo.Runtime.Controls.Datagrid.UserLists
{
    public partial class CustomUserlistEditDialog : StandardDialog
    {
        private ICustomUserListEditorViewmodel _vm;
        /// <summary>
        /// Set only around the modal ManageTemplatesDialog call, so selection changes arriving
        /// meanwhile clear the template choice instead of opening a template.
        /// </summary>
        private bool _isManagingTemplates;

        public CustomUserlistEditDialog(ICustomUserListEditorViewmodel vm)
        {
            _vm = vm;
            DataContext = vm;
            InitializeComponent();

            // Subscribing inside Loaded, after the selection is reset, keeps that reset from
            // reaching the selection handler; the top expander starts open only for a new list.
            Loaded += (s, e) =>
            {
                cbTemplateList.SelectedItem = null; // default to nothing

                cbTemplateList.SelectionChanged += CbTemplateList_OnSelectionChanged;
                rbScratch.Checked += rbScratch_Checked;
                expTop.IsExpanded = vm.IsNewList;
                expBottom.IsExpanded = true;
            };
        }

        private void rbScratch_Checked(object sender, RoutedEventArgs e)
        {
            // IsChecked is a nullable bool, so a null state is ignored; clearing the combo box
            // then hits the null check in the selection handler and loads nothing.
            if (rbScratch.IsChecked != null)
            {
                if (rbScratch.IsChecked.Value)
                {
                    cbTemplateList.SelectedItem = null;
                }
            }
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            // Registers the data grid with FocusableElementManager, giving callbacks that focus
            // its current cell and report whether the grid is loaded.
            FocusableElementManager.SetKeyEventsFocusableElement(this, new FocusableElement
                {
                    Focus = () =>
                        {
                            dataGrid.FocusCurrentCell();
                            return true;
                        },
                    IsLoaded = () => dataGrid.IsLoaded,
                    ParentType = dataGrid.GetType(),
                    ExcludedTypes = new Type[] { }
                });
        }

        protected override void button_Click(object sender, RoutedEventArgs e)
        {
            // Only the OK button is handled here, and column widths are persisted before the
            // window closes.
            if (e.OriginalSource == btnOk)
            {
                DialogResult = true;
                userList.PersistColumnWidths();
                Close();
            }
        }

        private void btnSaveAs_Click(object sender, RoutedEventArgs e)
        {
            _vm.SaveAsTemplate();
        }

        private void btnOpen_Click(object sender, RoutedEventArgs e)
        {
            var mdialog = new ManageTemplatesDialog(_vm.ManageTemplatesModel);
            mdialog.Owner = this;
            _isManagingTemplates = true;
            mdialog.ShowDialog();
            // A null or false result leaves IsTemplate unchanged; only a true result with no
            // templates left clears it.
            if (mdialog.DialogResult.HasValue)
            {
                if (mdialog.DialogResult.Value)
                {
                    // were all templates deleted?
                    if(!_vm.ManageTemplatesModel.HasAnyTemplates)
                    {
                        _vm.IsTemplate = false;
                    }
                }
            }
            _isManagingTemplates = false;
        }


        private void CbTemplateList_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (_vm.IsManualSelectionInProgress)
                return;

            // Cleared selections and items that are not CustomUserListData end here, so the code's
            // own resets do nothing further.
            if (cbTemplateList.SelectedItem == null || !(cbTemplateList.SelectedItem is CustomUserListData))
                return;

            // is the manage templates dialog open?

            if (_isManagingTemplates)
            {
                // Clearing re-enters this handler, which returns at the null check.
                cbTemplateList.SelectedItem = null;
                _vm.IsTemplate = false;

                return;
            }

            // otherwise just do the regular selection
            var ud = cbTemplateList.SelectedItem as CustomUserListData;

            // if this dialog has any entered data in it, prompt the user to confirm they don't
            //  mind overwriting the current entry
            if (_vm.UserListModel.HasAnyEnteredData() && !_vm.PromptUserForConfirmation(
                    UserListConfirmationType.LoadTemplate, _vm.UserListModel.ListName))
            {
                // When the user declines, the previous item is put back, or null if nothing was
                // selected before; the flag makes that re-entrant call return at once.
                _vm.IsManualSelectionInProgress = true;
                cbTemplateList.SelectedItem = e.RemovedItems.Count == 0 ? null : e.RemovedItems[0];
                _vm.IsManualSelectionInProgress = false;
                return;
            }

            _vm.OpenTemplate(ud);
        }

        private void ExpBottom_OnExpanded(object sender, RoutedEventArgs e)
        {
            // Star height lets the expanded section share the remaining space, while Auto shrinks
            // a collapsed one to its header.
            rowBottom.Height = new GridLength( 1, GridUnitType.Star);
        }

        private void ExpBottom_OnCollapsed(object sender, RoutedEventArgs e)
        {
            // Reopening the top expander keeps both sections from being collapsed at once.
            rowBottom.Height = GridLength.Auto;
            if (!expTop.IsExpanded)
            {
                expTop.IsExpanded = true;
            }
        }

        private void ExpTop_OnExpanded(object sender, RoutedEventArgs e)
        {
            rowTop.Height = new GridLength(1, GridUnitType.Star);
        }

       
        private void ExpTop_OnCollapsed(object sender, RoutedEventArgs e)
        {
            // Mirrors the bottom collapse handler: this section shrinks to its header, and the
            // bottom expander is reopened if it was closed.
            rowTop.Height = GridLength.Auto;
            if (!expBottom.IsExpanded)
            {
                expBottom.IsExpanded = true;
            }
        }
    }
}
