/*
 * Chooses each cell's background brush and may change the cell's lock state as a side effect,
 * building on the base cell color rule. GetCellColor sends overridable cells, and locked ones when
 * UnlockAllOverridableCells is set, through PreProcessCell. PreProcessCell rates the cell's JumpTo
 * precedents as Blue or Green via GetColorRuleForReference and GetColorRuleForMatrixRef. Blue
 * cells become unlocked and Green ones overridable. Unlocked cells are remembered by id segment so
 * later repaints restore their unlocked background, and results for references into the
 * Calculations sheet are cached per source cell id.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media;
using Sollavo.Runtime;
using Sollavo.Runtime.Calculation.Reference;
using Sollavo.Runtime.Presentation;
using Sollavo.Runtime.Structure.Forms;
using Sollavo.Runtime.Structure.Forms.Active;
using Sollavo.Runtime.Structure.Forms.Client;
using Sollavo.Runtime.Structure.Forms.Common;
using Sollavo.Runtime.UniformIds;
using Sollavo.Runtime.UI.ViewModel;
using Sollavo.Runtime.UI.ViewModel.Sheet;
using Sollavo.Runtime.UI.ViewModel.Sheet.Elements;
using Sollavo.Runtime.UI.ViewModel.Sheet.Elements.CellDecoration;
using Sollavo.UI.Wpf;
using Sollavo.IntelliForms.BaseModels.Interfaces.Forms;

namespace Sollavo.IntelliForms.BaseModels.UI.Forms
{
    public class IntelliformsCellColorRule : DefaultCellColorRule
    {
        /// <summary>
        /// Segment texts of cells passed to SetCellUnlocked. Entries are only appended, so repeats
        /// are possible, and the list lives as long as this instance.
        /// </summary>
        private List<string> _unlockedCells;
        private Brush _unlockedCellBackgroundBrush;
        private readonly SheetViewModel _model;
        private bool _logToConsole = false;

        public bool UnlockAllOverridableCells { get; set; }
        public Brush OverridableCellBackgroundColor { get; set; }

        /// <summary>
        /// Per-source-cell results of GetColorRuleForDataSeperatedMatrixRef. Nothing removes
        /// entries, so a cell's first answer holds for the life of this instance.
        /// </summary>
        private Dictionary<IUniformId, IfColorRule> _colorRuleCache = null;

        public IntelliformsCellColorRule(SheetViewModel model)
            : base(model)
        {
            _model = model;
            // Both constructors call Init so the brushes, the unlocked list and the cache exist
            // before any GetCellColor call.
            Init();
        }

        public IntelliformsCellColorRule(SheetViewModel model, IRuntimeDevModeController devModeController)
            : base(model, devModeController)
        {
            _model = model;
            Init();
        }

        /// <summary>
        /// When IsFakeColor is true, PreProcessCell returns FakeColor for every cell that reaches
        /// it and skips the precedent lookup entirely.
        /// </summary>
        public bool IsFakeColor;
        public IfColorRule FakeColor;
        public override Brush GetCellColor(CellElement cell)
        {
            // Any exception in the rules below falls back to the base color, but lock-state and
            // background changes already made to the cell stay in place.
            try
            {
                if (cell == null)
                    return null;

                // Runs before any rule so a cell unlocked on an earlier pass gets the unlocked
                // brush again, even if it no longer takes an unlock branch.
                UpdateBackgroundColorIfManuallyUnlocked(cell);

                // ForceInput metadata unlocks the cell whatever its lock state or precedents.
                if (cell.BoundCell != null && cell.BoundCell.Metadata.HasValue(StandardRuntimeMetadata.ForceInput))
                {
                    SetCellUnlocked(cell);
                    return GetCellColorWithOverrideHandling(cell);
                }
                // && binds tighter than ||, so this branch takes Overridable cells, and Locked
                // cells only when UnlockAllOverridableCells is set.
                if (cell.CellPresentation.LockState == CellPresentationLockState.Overridable ||
                    UnlockAllOverridableCells && cell.CellPresentation.LockState == CellPresentationLockState.Locked)
                {
                    IfColorRule colorRule = PreProcessCell(cell);

                    if (colorRule == IfColorRule.Blue)
                    {
                        SetCellUnlocked(cell);
                        return base.GetCellColor(cell);
                    }

                    // A Green rating marks the cell overridable only when it has no static value;
                    // a Green cell with a static value falls through to the checks below.
                    if (colorRule == IfColorRule.Green && (cell.BoundCell == null || !cell.BoundCell.HasStaticValue))
                    {
                        SetCellGreen(cell);
                        return GetCellColorWithOverrideHandling(cell);
                    }

                    if (UnlockAllOverridableCells)
                    {
                        SetCellUnlocked(cell);
                        return GetCellColorWithOverrideHandling(cell);
                    }

                    // Otherwise the lock state is left alone and the overridable brush is shown,
                    // unless the base rule already returns the overridden background, which is
                    // kept.
                    Brush baseColor = base.GetCellColor(cell);
                    return baseColor != null && baseColor.Equals(OverriddenCellBackground) ? baseColor : OverridableCellBackgroundColor;
                }
                return GetCellColorWithOverrideHandling(cell);
            }
            catch
            {
                // default handling
                return base.GetCellColor(cell);
            }
        }

        /// <summary>
        /// Example: an overridden cell whose base color is the custom-formula brush is painted
        /// OverriddenCellBackground; any other base color is returned unchanged.
        /// </summary>
        private Brush GetCellColorWithOverrideHandling(CellElement cell)
        {
            Brush baseColorResult = base.GetCellColor(cell);
            if (baseColorResult == null)
                return null;

            if (!baseColorResult.Equals(CustomFormulaCellBackground) && !baseColorResult.Equals(OverridableCellBackgroundColor))
                return baseColorResult;

            bool cellIsOverridden = cell.BoundCell != null && cell.BoundCell.IsOverridden;
            if (cellIsOverridden)
            {
                return OverriddenCellBackground;
            }
            return baseColorResult;
        }

        /// <summary>
        /// Returns Blue when the cell has no JumpTo precedents or any precedent rates Blue, and
        /// Green when all rate Green or any rates ForceGreen, which outranks Blue.
        /// </summary>
        private IfColorRule PreProcessCell(CellElement cell)
        {
            if (IsFakeColor)
            {
                return FakeColor;
            }

            // Repeats the lock-state test from GetCellColor so this method holds on its own; a
            // cell with no bound cell is Green.
            if (cell == null || cell.BoundCell == null || !(cell.CellPresentation.LockState == CellPresentationLockState.Overridable ||
                                                            (UnlockAllOverridableCells && cell.CellPresentation.LockState == CellPresentationLockState.Locked)))
                return IfColorRule.Green;

            var sourceCellId = cell.BoundCell.UniformId;
            var referencesFromPrecedents = _model.FormsetViewModel.Formset.GetCellPrecedents(sourceCellId, "JumpTo").ToArray();

            if (!referencesFromPrecedents.Any())
                return IfColorRule.Blue;

            // Every precedent is rated before deciding, so a single ForceGreen anywhere in the
            // list wins over Blue results.
            List<IfColorRule> colorRules = referencesFromPrecedents.Select(reference => GetColorRuleForReference(sourceCellId, reference)).ToList();

            if (colorRules.Any(c => c == IfColorRule.ForceGreen))
                return IfColorRule.Green;

            return colorRules.Any(c => c == IfColorRule.Blue)
                ? IfColorRule.Blue
                : IfColorRule.Green;
        }

        /// <summary>
        /// Unresolved simple or indirect references are judged by their segment text. Resolved
        /// indirect, matrix-cell and matrix-range references go to GetColorRuleForMatrixRef, and
        /// any other reference type is Green.
        /// </summary>
        private IfColorRule GetColorRuleForReference(IUniformId sourceCellId, IReference reference)
        {
            // inbound cell references
            switch (reference.ReferenceType)
            {
                case ReferenceType.Simple:
                case ReferenceType.Indirect:
                    var indirectReference = reference.ResolveIndirect();
                    if (indirectReference == null)
                    {
                        var referenceValue = reference.ReferenceUniformId.Segment.Value.ToString();
                        //beware of contract xml jump to references: at LEAST skip form navigation and calc table jump to
                        if (referenceValue.ContainsIgnoreCase("JTR") || referenceValue.ContainsIgnoreCase("JTD"))
                        {
                            return IfColorRule.Green;
                        }
                        if (referenceValue.ContainsIgnoreCase(".") || referenceValue.ContainsIgnoreCase("x"))
                        {
                            return IfColorRule.Blue;
                        }
                    }
                    else
                    {
                        return GetColorRuleForMatrixRef(sourceCellId, indirectReference);
                    }
                    break;
                case ReferenceType.MatrixCell:
                case ReferenceType.MatrixRange:
                    return GetColorRuleForMatrixRef(sourceCellId, reference);
            }
            return IfColorRule.Green;
        }

        /// <summary>
        /// Finds the source cell on its sheet and rates it Blue when any of its JumpTo navigation
        /// targets opens a sheet view with a Page print area. Otherwise it is Green, including when
        /// the cell is not found or the view model is not an IIfFormsetViewModel. The cache lookup
        /// comes first, so Add never sees a key twice.
        /// </summary>
        private IfColorRule GetColorRuleForDataSeperatedMatrixRef(IUniformId sourceCellId)
        {
            //if we don't have an answer cached, let's try ~static layout
            if (_colorRuleCache.TryGetValue(sourceCellId, out var rule))
                return rule;

            var sourceCell = GetSheet(sourceCellId).Cells.Where(c => c.UniformId.Matches(sourceCellId)).FirstOrDefault();
            if (sourceCell != null)
            {
                IEnumerable<NavigationTarget> targets = _model.FormsetViewModel.GetCellNavigationTargets(sourceCell, "JumpTo");
                if (_model.FormsetViewModel is IIfFormsetViewModel vm && targets.Any(navigationTarget => this.IsSheetViewPageRef(vm.GetSheetViewFromViewLocation(navigationTarget.ViewLocation))))
                {
                    rule = IfColorRule.Blue;
                    _colorRuleCache.Add(sourceCellId, rule);
                    return rule;
                }
            }

            rule = IfColorRule.Green;
            _colorRuleCache.Add(sourceCellId, rule);
            return rule;
        }

        /// <summary>
        /// Checks run in order. A target on the Calculations sheet is decided by navigation
        /// targets, and a target on the source's own sheet is Green. A target on another sheet of
        /// the same form is Green only if that sheet is a page, and anything else, such as another
        /// form, is Blue.
        /// </summary>
        private IfColorRule GetColorRuleForMatrixRef(IUniformId sourceCellId, IReference reference)
        {
            if (reference.ReferenceUniformId.Parent.Segment.Value.ToString().EqualsIgnoreCase("Calculations"))
                return GetColorRuleForDataSeperatedMatrixRef(sourceCellId);

            if (reference.ReferenceUniformId.Parent.Matches(sourceCellId.Parent))
                return IfColorRule.Green;

            if (reference.ReferenceUniformId.Parent.Parent.Matches(sourceCellId.Parent.Parent))
            {
                if (this.IsPageRef(reference.ReferenceUniformId))
                {
                    return IfColorRule.Green;
                }
            }

            return IfColorRule.Blue;
        }

        /// <summary>
        /// A referenced sheet view that cannot be resolved counts as not a page.
        /// </summary>
        private bool IsPageRef(IUniformId reference)
        {
            bool isPageRef = false;
            ISheetViewModel referencedViewModel = this.GetSheetView(reference);
            if (referencedViewModel != null)
            {
                isPageRef = IsSheetViewPageRef(referencedViewModel);
            }
            return isPageRef;
        }

        /// <summary>
        /// A sheet counts as a page when at least one of its print areas resolves to
        /// PageCategory.Page.
        /// </summary>
        private bool IsSheetViewPageRef(ISheetViewModel sheet)
        {
            return sheet != null && sheet.Presentation.PrintAreas.Items.Any(pa =>
                      PageCategoryResolver.GetPageCategory(pa) == PageCategory.Page);
        }

        /// <summary>
        /// Changes the cell element itself, so the new lock state lasts beyond this color query.
        /// </summary>
        private void SetCellGreen(CellElement cell)
        {
            cell.CellPresentation.LockState = CellPresentationLockState.Overridable;
            cell.Background = OverridableCellBackgroundColor;
        }

        private void SetCellUnlocked(CellElement cell)
        {
            cell.CellPresentation.LockState = CellPresentationLockState.Unlocked;
            cell.Background = _unlockedCellBackgroundBrush;
            if (cell.BoundCell != null && cell.BoundCell.UniformId != null)
            {
                _unlockedCells.Add(cell.BoundCell.UniformId.Segment.Value.ToString());
            }
        }

        private void UpdateBackgroundColorIfManuallyUnlocked(CellElement cell)
        {
            if (cell == null || cell.BoundCell == null)
                return;

            // A cell matches when its segment text appears anywhere inside a stored entry, not
            // only on exact equality.
            if (_unlockedCells.Any(s => s.Contains(cell.BoundCell.UniformId.Segment.Value.ToString())))
                cell.Background = _unlockedCellBackgroundBrush;
        }

        private void Init()
        {
            OverridableCellBackgroundColor = CreateBrush(0xa4, 0xdc, 0xa4);
            _unlockedCells = new List<string>();
            _unlockedCellBackgroundBrush = CreateBrush(0x00, 0xff, 0xff);
            _colorRuleCache = new Dictionary<IUniformId, IfColorRule>();
        }

        #region Utilities

        /// <summary>
        /// The form key is read from the id's grandparent segment; TryGetSheetView then matches the
        /// parent segment against sheet names, ignoring case.
        /// </summary>
        private bool TryGetFormView(IUniformId reference, out IFormViewModel formViewModel)
        {
            formViewModel = _model.FormsetViewModel.FormViewModels.FirstOrDefault(fvm =>
                fvm.FormKey.Equals(reference.Parent.Parent.Segment.GetValue<FormKey>()));

            return formViewModel != null;
        }

        private bool TryGetSheetView(IFormViewModel form, IUniformId reference, out ISheetViewModel sheetViewModel)
        {
            sheetViewModel = null;

            if (form == null)
                return false;

            sheetViewModel = form.GetSheetViews()
                .FirstOrDefault(svm => svm.SheetLayout.Sheet.Name.EqualsIgnoreCase(reference.Parent.Segment.Value.ToString()));

            return sheetViewModel != null;
        }

        private ISheetViewModel GetSheetView(IUniformId reference)
        {
            if (TryGetFormView(reference, out IFormViewModel formViewModel) &&
                TryGetSheetView(formViewModel, reference, out ISheetViewModel sheetViewModel))
                return sheetViewModel;

            return null;
        }

        private bool TryGetForm(IUniformId reference, out IForm form)
        {
            form = _model.FormsetViewModel.Formset.Forms.FirstOrDefault(fvm =>
                fvm.FormKey.Equals(reference.Parent.Parent.Segment.GetValue<FormKey>()));

            return form != null;
        }

        /// <summary>
        /// Works on the formset's forms rather than view models, so it can find sheets that have no
        /// view. It returns null when no form has the key.
        /// </summary>
        private ISheet GetSheet(IUniformId reference)
        {
            return TryGetForm(reference, out IForm form) ? form.GetSheet(reference.Parent.Segment.Value.ToString()) : null;
        }

        /// <summary>
        /// Targets and colors are paired by position, so both sequences must come in the same
        /// order. Memoize buffers them so the indexed loop does not enumerate the sources again.
        /// </summary>
        private void LogCellAndTargets(CellElement cell, IEnumerable<IReference> targetsIn, IEnumerable<IfColorRule> colorsIn)
        {
            if (!_logToConsole)
                return;

            IBuffer<IReference> targets = targetsIn.Memoize();
            IBuffer<IfColorRule> colors = colorsIn.Memoize();

            Console.WriteLine("********** StartNewCell ***********");
            Console.WriteLine(cell.CellPresentation.UniformId.UniformIdDebugString());
            Console.WriteLine(cell.BoundCell.UniformId);
            Console.WriteLine("********** Targets ***********");
            for (int i = 0; i < targets.Count(); i++)
            {
                Console.WriteLine(targets.ElementAt(i).ReferenceUniformId);
                Console.WriteLine(colors.ElementAt(i));
            }
            Console.WriteLine("********** End Cell Targets ***********");
        }

        private void LogFailedLookup(string lookupType, IUniformId reference)
        {
            if (!_logToConsole)
                return;
            Console.WriteLine("Failed {0} Lookup For UniformId {1}", lookupType, reference);
        }
        #endregion
    }
}
