/*
 * Picks a background brush for a WPF data grid cell by checking the cell model's flags and the
 * column's lock state in a fixed priority order, returning the first match. The order is
 * customized, invalid, estimated, external overridable, overridden, then unlocked default. Brushes
 * come from one static rule set that all instances share, and null means the converter supplies no
 * brush.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using Sollavo.Runtime.Presentation;
using Sollavo.Runtime.Structure.Forms.Common;
using Sollavo.Runtime.UI.ViewModel.Sheet.Elements.CellDecoration;

namespace Sollavo.Runtime.Controls.Datagrid
{
    public class DataGridCellMultiValueColorConverter : IMultiValueConverter
    {

        /// <summary>
        /// Built once per type and read by every converter instance, so the brushes it holds are
        /// shared by every cell that uses this converter.
        /// </summary>
        static readonly DefaultCellColorRule ColorRules = new DefaultCellColorRule(null);

        /// <summary>
        /// Freezing makes each shared brush unmodifiable, which lets WPF reuse it across many cells
        /// without tracking changes; the CanFreeze checks skip brushes that cannot be frozen.
        /// </summary>
        public DataGridCellMultiValueColorConverter()
        {
            if (ColorRules.DefaultBackgroundColor.CanFreeze)
            {
                ColorRules.DefaultBackgroundColor.Freeze();
            }

            if (ColorRules.OverriddenCellBackground.CanFreeze)
            {
                ColorRules.OverriddenCellBackground.Freeze();
            }

            if (ColorRules.CustomizedItemCellBackground.CanFreeze)
            {
                ColorRules.CustomizedItemCellBackground.Freeze();
            }

            if (ColorRules.InvalidCellBackground.CanFreeze)
            {
                ColorRules.InvalidCellBackground.Freeze();
            }

            if (ColorRules.EstimatedCellBackground.CanFreeze)
            {
                ColorRules.EstimatedCellBackground.Freeze();
            }

            if (ColorRules.OverridableExternalCellBackgroundColor.CanFreeze)
            {
                ColorRules.OverridableExternalCellBackgroundColor.Freeze();
            }
        }

        #region IMultiValueConverter Members

        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // The binding must supply the cell first and the cell model second, because values are
            // read by position.
            DataGridCell cell = values[0] as DataGridCell;

            IDataGridCellModel cellModel = values[1] as IDataGridCellModel;

            if (cell == null || cell == DependencyProperty.UnsetValue || cellModel == null)
            {
                return null;
            }


            // The column header is expected to carry the column descriptor, which gives the name
            // and lock state used below.
            var dtCol = (IColumnDescriptor)(cell.Column.Header);
            var dtRow = cell.DataContext as DetailRowView;

            if (dtRow == null || dtCol.Empty)
            {
                return null;
            }

            // Because each check returns, a cell that is both customized and invalid shows only
            // the customized colour.
            if (cellModel.IsCellCustomized(dtRow.Index, dtRow.GetColumnIndex(dtCol.Name)))
            {
                return ColorRules.CustomizedItemCellBackground;
            }

            if (cellModel.IsCellInvalid(dtRow.Index, dtRow.GetColumnIndex(dtCol.Name)))
            {
                return ColorRules.InvalidCellBackground;
            }

            if (cellModel.IsCellEstimated(dtRow.Index, dtRow.GetColumnIndex(dtCol.Name)))
            {
                return ColorRules.EstimatedCellBackground;
            }

            //External overridable check
            if (!FormKey.UseTaxformRules && dtCol.CellLockState == CellPresentationLockState.Overridable)
            {
                return ColorRules.OverridableExternalCellBackgroundColor;
            }

            // Outside taxform rules, overridable columns already returned the external colour
            // above, so this override test is reached by overridable columns only under taxform
            // rules. Locked columns reach it only when the developer preference is on.
            if (dtCol.CellLockState == CellPresentationLockState.Overridable ||
                (dtCol.CellLockState == CellPresentationLockState.Locked && RuntimeDevModePreferences.AllowXlockedOverridePinkColor))
            {
                if (dtRow.IsCellOverriden(dtCol.Name))
                {
                    return ColorRules.OverriddenCellBackground;
                }
            }

            if (dtCol.CellLockState == CellPresentationLockState.Unlocked)
            {
                return ColorRules.DefaultBackgroundColor;
            }

            // Locked cells with no matching flag fall through to here.
            return null;
        }

        /// <summary>
        /// This method is not supported.
        /// </summary>
        /// <exception cref="NotSupportedException">
        /// this method is not supported
        /// </exception>
        /// <inheritdoc />
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter,
            System.Globalization.CultureInfo culture)
        {
            // The converter only works one way, from cell state to brush.
            throw new NotSupportedException();
        }

        #endregion
    }
}
