/*
 * Picks a background brush for a sheet cell from the cell's own background, its bound runtime
 * cell, element metadata and dev-mode settings. The checks run in a fixed order and the first
 * match wins, so the order inside GetCellColor sets the priority between colors. A null result
 * means no color applies here, which lets a composite rule move on to its next rule. The default
 * brushes are built frozen in the constructor and can be replaced through the public properties.
 */
using System.Windows.Media;
using Sollavo.Runtime.Presentation;
using Sollavo.Runtime.Calculation.Values;
using Sollavo.Runtime.Structure.Forms.Active;
using Sollavo.Runtime.Structure.Forms;
using Sollavo.Runtime.Structure.Forms.Client;
using Color = System.Windows.Media.Color;

namespace Sollavo.Runtime.UI.ViewModel.Sheet.Elements.CellDecoration
{
    public class DefaultCellColorRule : ICellColorRule
    {
        /// <summary>
        /// If no earlier check matched, a cell whose own solid background is exactly this color
        /// gets DefaultBackgroundColor at the end of GetCellColor.
        /// </summary>
        private static readonly Color MxFieldColor = Colors.Cyan;

        private static readonly Color BrasarenYellowColor = Color.FromArgb(255, 255, 255, 204);
        private readonly SheetViewModel _model;

        private readonly IRuntimeDevModeController _devModeController;

        public Brush DefaultBackgroundColor { get; set; }
        public Brush OverriddenCellBackground { get; set; }
        public Brush EstimatedCellBackground { get; set; }
        public Brush CustomFormulaCellBackground { get; set; }
        public Brush UserLinkCellBackground { get; set; }
        public Brush InvalidCellBackground { get; set; }
        public Brush UserListCellBackground { get;set;}
        public Brush CustomizedItemCellBackground { get; set; }
        public Brush OverridableExternalCellBackgroundColor { get; set; }
        public Presentation.Color BrasarenPrintTitlesBackGroundColor { get; set; }

        public DefaultCellColorRule(SheetViewModel model) : this(model, new DefaultRuntimeDevModeController()) { }

        public DefaultCellColorRule(SheetViewModel model, IRuntimeDevModeController devModeController)
        {
            _model = model;
            _devModeController = devModeController;
            DefaultBackgroundColor = CreateBrush(217, 231, 245);
            OverriddenCellBackground = CreateBrush(255, 153, 204);
            EstimatedCellBackground = CreateBrush(204, 153, 255);
            CustomFormulaCellBackground = CreateBrush(51, 102, 255);
            UserLinkCellBackground = CreateBrush(153, 204, 0);
            InvalidCellBackground = CreateBrush(255, 0, 0);
            UserListCellBackground = CreateBrush(153, 204, 0);
            CustomizedItemCellBackground = CreateBrush(255, 204, 0);
            OverridableExternalCellBackgroundColor = CreateBrush(164, 220, 164);
            BrasarenPrintTitlesBackGroundColor = Presentation.Color.FromArgb(0xffc0c0c0);
        }
        /// <summary>
        /// Freezing makes the brush read-only and usable from threads other than the one that
        /// created it.
        /// </summary>
        protected SolidColorBrush CreateBrush(byte r, byte g, byte b)
        {
            SolidColorBrush result = new SolidColorBrush(Color.FromArgb(255, r, g, b));
            result.Freeze();
            return result;
        }

        public virtual Brush GetCellColor(CellElement cell)
        {
            if (cell == null) return null;
            // This is null when the cell has no background or has a non-solid brush, and then both
            // color-match checks below are off.
            SolidColorBrush background = cell.Background as SolidColorBrush;
            // This runs before the binding test, so even an unbound cell with this solid
            // background takes the sheet's outside-print-area brush.
            if (cell.CellFormat.PatternStyle == CellPatternStyle.Solid &&
                background != null && background.Color == BrasarenYellowColor)
            {
                return _model.OutsidePrintAreaBackground;
            }
            // cell is not bound to a runtime cell so can not be dynamically colored
            if (cell.BoundCell == null) return cell.Background;

            bool isOptionboxOverride = cell.BoundCell.Metadata.HasValue(StandardRuntimeMetadata.OptionBoxOverride);

            // Customized, invalid and custom user list take precedence over every later check, in
            // that order.
            if (CellMetadataHelper.IsCustomized(_model, cell)) { return CustomizedItemCellBackground; }

            if (CellMetadataHelper.IsInvalid(_model, cell)) { return InvalidCellBackground; }

            if (CellMetadataHelper.IsCustomUserList(_model, cell)) { return UserListCellBackground; }

            // An option box override skips this branch. With a custom formula, a user link wins.
            // Otherwise any lock state but Overridable gives the custom formula color, and
            // Overridable gives it only in dev mode; if not, control falls through to the override
            // check.
            if (cell.BoundCell.HasCustomFormula && !isOptionboxOverride)
            {
                if (cell.BoundElement != null && cell.BoundElement.Metadata.HasValue(StandardRuntimeMetadata.UserLink))
                {
                    return UserLinkCellBackground;
                }

                if (cell.CellPresentation.LockState != CellPresentationLockState.Overridable)
                {
                    return CustomFormulaCellBackground;
                }

                if (_devModeController.IsDevModeEnabled)
                {
                    return CustomFormulaCellBackground;
                }
            }

            // If the cell is pink due to isOverridable, (and dev mode is off) then we don't
            // want it to be pink simply because it is a runtime override. Please see case: 54293
            var shouldIgnoreIsOverridden = isOptionboxOverride ||
            cell.CellPresentation.LockState == CellPresentationLockState.Unlocked ||
            cell.CellPresentation.LockState == CellPresentationLockState.Locked &&
            !_devModeController.AllowXlockedOverridePinkColor;

            // Since && binds tighter than ||, the flag is true for an option box override, for an
            // unlocked cell, or for a locked cell when dev mode does not allow the locked override
            // color. In each of those cases the override check is skipped.
            if (cell.BoundElement != null && !shouldIgnoreIsOverridden)
            {
                IRuntimeElement effectiveElement = cell.BoundElement;
                // If there is no model or calc adaptor, or if resolution returns null, the bound
                // element itself is tested.
                if (_model != null && _model.CalcModelAdaptor != null)
                {
                    // in "viewing the effective element in development mode" scenario
                    // binding related properties (e.g. elem.IsOverridden) should inherit from the design time element
                    // with all other properties come from the effective element.
                    // if there is no effective element, then we fallback to original element
                    IRuntimeElement effectiveRuntimeElementOrDesignElement = _model.CalcModelAdaptor.ResolveEffectiveElement(cell.BoundElement);
                    if (effectiveRuntimeElementOrDesignElement != null) effectiveElement = effectiveRuntimeElementOrDesignElement;
                }
                if (effectiveElement.IsOverridden)
                {
                    return OverriddenCellBackground;
                }
            }
            // Reached when no override color applied, including when the override check was
            // skipped.
            if (CellMetadataHelper.IsEstimated(_model, cell))
            {
                return EstimatedCellBackground;
            }

            if (background != null && background.Color == MxFieldColor) return DefaultBackgroundColor;

            // Otherwise the result is null, although an unbound cell would already have returned
            // its own background above.
            return null;
        }
    }
}
