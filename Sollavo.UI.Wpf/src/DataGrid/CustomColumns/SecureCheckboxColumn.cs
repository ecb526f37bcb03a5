/*
 * Marks each generated checkbox with whether the user may make the change a click would make. For
 * a checked item that is the uncheck action, otherwise the check action. The answer comes from
 * CanExecuteSecureAction and is stored in the IsSecureEnabled attached property, which defaults to
 * true. ShouldNotEnforceSecurity can skip the check for a given checkbox and action, which leaves
 * the property as it was.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace Sollavo.UI.Wpf.DataGrid.CustomColumns
{
    public class SecureCheckboxColumn : DataGridCheckBoxColumn
    {
        public string CheckSecurityAction { get; set; }

        public string UnCheckSecurityAction { get; set; }

        public Func<string, bool> CanExecuteSecureAction { get; set; }

        public Func<DependencyObject, string, bool> ShouldNotEnforceSecurity { get; set; }

        public Func<object, bool> IsChecked { get; set; }

        private static readonly DependencyProperty IsSecureEnabledProperty =
            DependencyProperty.RegisterAttached("IsSecureEnabled", typeof(bool), typeof(SecureCheckboxColumn), new FrameworkPropertyMetadata(true));

        // Get
        public static bool GetIsSecureEnabled(DependencyObject d)
        {
            return (bool)d.GetValue(IsSecureEnabledProperty);
        }

        // Set
        public static void SetIsSecureEnabled(DependencyObject d, bool value)
        {
            d.SetValue(IsSecureEnabledProperty, value);
        }

        private void UpdateCheckbox(CheckBox cb, object dataItem)
        {
            // Indeterminate checkboxes are left untouched. IsChecked is invoked without a null
            // check, so it must be set before any cell is generated.
            if (cb == null
                || (cb != null && cb.IsChecked == null))
            {
                return;
            }

            if (IsChecked(dataItem))
            {
                if (ShouldNotEnforceSecurity != null && ShouldNotEnforceSecurity(cb, UnCheckSecurityAction))
                {
                    return;
                }
                SecureCheckboxColumn.SetIsSecureEnabled(cb, CanExecute(UnCheckSecurityAction));
            }
            else
            {
                if (ShouldNotEnforceSecurity != null && ShouldNotEnforceSecurity(cb, CheckSecurityAction))
                {
                    return;
                }
                SecureCheckboxColumn.SetIsSecureEnabled(cb, CanExecute(CheckSecurityAction));
            }
        }

        /// <summary>
        /// With no delegate, nothing is allowed; an empty action name means no restriction. For
        /// example, with a delegate set and CheckSecurityAction empty, an unchecked row's checkbox
        /// gets true.
        /// </summary>
        private bool CanExecute(string securityAction)
        {
            if (CanExecuteSecureAction == null)
            {
                return false;
            }

            if (string.IsNullOrEmpty(securityAction))
            {
                return true;
            }

            return CanExecuteSecureAction(securityAction);
        }

        /// <summary>
        /// Display and editing elements both go through the same update, so the flag is set on
        /// whichever element the cell shows.
        /// </summary>
        protected override FrameworkElement GenerateElement(DataGridCell cell, object dataItem)
        {
            var generatedValue = base.GenerateElement(cell, dataItem);

            UpdateCheckbox(generatedValue as CheckBox, dataItem);

            return generatedValue;
        }

        protected override FrameworkElement GenerateEditingElement(DataGridCell cell, object dataItem)
        {
            var generatedValue = base.GenerateEditingElement(cell, dataItem);

            UpdateCheckbox(generatedValue as CheckBox, dataItem);

            return generatedValue;
        }
    }
}
