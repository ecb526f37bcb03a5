/*
 * Backs the formula inspector: it parses a cell's formula into a FormulaTreeNode tree, follows the
 * formset view's active cell, navigates to references clicked in the tree and evaluates edited
 * formula text. The constructor builds the first tree and subscribes to ActiveCellViewChanged.
 * UpdateActiveCell then replaces the formula, location, root node and cell, and raises change
 * notifications for the three bound properties. _formset is set only in the constructor and stays
 * null when the formset view model had no formset.
 */
namespace Sollavo.Runtime.Controls.Diagnostics.InspectorTools.FormulaParserTool
{
    using System;
    using System.Collections.Generic;
    using System.Reactive.Linq;
    using Sollavo.Core.Extensions;
    using Sollavo.Core.Model;
    using Sollavo.Core.Values;
    using Sollavo.Runtime.Calculation;
    using Sollavo.Runtime.Calculation.Ast;
    using Sollavo.Runtime.Calculation.FunctionSupport.BaseVisitors;
    using Sollavo.Runtime.Calculation.Formulas;
    using Sollavo.Runtime.Calculation.Formulas.Evaluation;
    using Sollavo.Runtime.Calculation.Parser;
    using Sollavo.Runtime.Calculation.Reference;
    using Sollavo.Runtime.Calculation.Values;
    using Sollavo.Runtime.Structure.Forms;
    using Sollavo.Runtime.Structure.Forms.Active;
    using Sollavo.Runtime.UI.ViewModel;
    using Sollavo.Runtime.UniformIds;

    public class FormulaTreeViewModel : ViewModelBase
    {
        private readonly IFormset _formset;
        private readonly IFormsetViewModel _formsetViewModel;
        private IActiveFormsetElement _activeCell;
        private string _formula;
        private string _location;
        private FormulaTreeNode _rootNode;

        public FormulaTreeViewModel(IFormsetViewModel formsetViewModel, IActiveFormsetElement activeCell, string formula)
            : base()
        {
            var thisFormset = formsetViewModel.Formset;
            formsetViewModel.ActiveCellViewChanged.Subscribe(this.UpdateActiveCell);

            // if a formset is available, create the formula tree
            if (thisFormset != null)
            {
                this._formset = thisFormset;
                var tree = this._formset.ParsingHost.Parse(formula);
                this._rootNode = new FormulaTreeNode(this._formset, activeCell, tree, formula);
            }

            this._formsetViewModel = formsetViewModel;
            this._activeCell = activeCell;
            this._formula = formula;
            // activeCell must be non-null even when no formset exists, since its id is read here.
            this._location = this._activeCell.UniformId.ToCanonicalString();
        }

        /// <summary>
        /// Wraps the single root in a one-element sequence for tree binding. After a clear it
        /// yields one null element rather than an empty sequence.
        /// </summary>
        public IEnumerable<FormulaTreeNode> RootNode => new[] { this._rootNode };

        public string Location => this._location;

        public string Formula => this._formula;

        /// <summary>
        /// Parses the clicked text relative to the active cell, resolves it to a cell id and moves
        /// the view there. A parse failure, an unresolvable reference or a missing view location
        /// each end without any change.
        /// </summary>
        public void ReferenceClicked(string refStr)
        {
            if (!this._activeCell.ParseReference(refStr, false, out var reference))
            {
                return;
            }

            var uniformId = ReferenceValueResolver.ResolveToCellUniformId(this._activeCell, reference, true);
            if (uniformId == null)
            {
                return;
            }

            var loc = this._formsetViewModel.GetViewLocation(uniformId, 0);
            if (loc != null)
            {
                this._formsetViewModel.SetActiveViewLocation(loc, false);
            }
        }

        private void UpdateActiveCell(IActiveCellViewModel activeCellView)
        {
            var cell = activeCellView?.Cell;

            // A missing or non-calculated cell, or no formset, clears all three properties, so the
            // view shows nothing instead of the previous cell's formula.
            if (cell == null || !cell.IsCalculated || this._formset == null)
            {
                this._formula = string.Empty;
                this._location = string.Empty;
                this._rootNode = null;
                
                this.OnPropertyChanged(nameof(this.Formula));
                this.OnPropertyChanged(nameof(this.Location));
                this.OnPropertyChanged(nameof(this.RootNode));

                return;
            }
            
            var formula = cell.Formula;
            var tree = this._formset.ParsingHost.Parse(formula);
            // The tree is built for the new cell before _activeCell is replaced. From then on,
            // ReferenceClicked and ReevaluateFormula work relative to this cell.
            this._rootNode = new FormulaTreeNode(this._formset, cell, tree, formula);

            this._activeCell = cell;

            this._formula = formula;
            this._location = cell.UniformId.ToCanonicalString();

            this.OnPropertyChanged(nameof(this.Formula));
            this.OnPropertyChanged(nameof(this.Location));
            this.OnPropertyChanged(nameof(this.RootNode));
        }

        /// <summary>
        /// Parses text into a standalone formula tied to the active cell's id and evaluates it,
        /// leaving the cell's own formula untouched. A Reference result is resolved to its value
        /// through a new evaluator built from the formset's resolver and function library. Requires
        /// _formset to be set.
        /// </summary>
        public Variant ReevaluateFormula(string text)
        {
            var newFormula = this._formset.CreateStandAloneFormula(this._activeCell.UniformId);

            Sollavo.Runtime.Calculation.Parser.Parser.Parse(this._formset.ParsingHost, this._activeCell, newFormula.GetFormulaBuilder(), text);
            Variant result = newFormula.Evaluate(this._activeCell);

            if (result.ValueType == RuntimeVariantTypeInfo.Reference)
            {
                result = ResolveValueVisitor.Resolve(
                    new FormulaEvaluator(null, this._formset.ReferenceResolver, this._formset.ParsingHost.FunctionLibrary),
                    result,
                    false);
            }

            return result;
        }
    }
}
