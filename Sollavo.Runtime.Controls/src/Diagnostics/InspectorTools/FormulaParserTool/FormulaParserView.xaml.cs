/*
 * Displays a formula as a tree of sub-formulas, each with its evaluated value, and shows array
 * results in a bottom panel. The constructor builds a FormulaTreeViewModel as the DataContext,
 * restores the saved value-column width, and starts with the array row collapsed. Selecting a tree
 * node re-evaluates that node's formula through the view model. A cell-data array or value array
 * result is turned into a DataTable for the ArrayViewerTab, and the row is expanded to the saved
 * height. Splitter drags save the sizes to Settings. Each FormulaTreeNode parses and evaluates its
 * text on construction and recursively builds children for function nodes.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using JetBrains.Annotations;
using Sollavo.Core;
using Sollavo.Core.Matrix;
using Sollavo.Core.Values;
using Sollavo.Runtime.Calculation.Ast;
using Sollavo.Runtime.Calculation.FunctionSupport.BaseVisitors;
using Sollavo.Runtime.Calculation.Formulas;
using Sollavo.Runtime.Calculation.Formulas.Evaluation;
using Sollavo.Runtime.Calculation.Parser;
using Sollavo.Runtime.Calculation.Values;
using Sollavo.Runtime.Calculation.Values.Arrays;
using Sollavo.Runtime.Calculation.Values.Tables;
using Sollavo.Runtime.Controls.Properties;
using Sollavo.Runtime.Structure.Forms;
using Sollavo.Runtime.Structure.Forms.Active;
using Sollavo.Runtime.Structure.Forms.Active.Standard;
using Sollavo.Runtime.Structure.Forms.Common;
using Sollavo.Runtime.UI.ViewModel;

namespace Sollavo.Runtime.Controls.Diagnostics.InspectorTools.FormulaParserTool
{
    /// <summary>
    /// Interaction logic for FormulaParserView.xaml
    /// </summary>
    public partial class FormulaParserView
    {
        [NotNull] private readonly FormulaTreeViewModel _viewModel;
        [NotNull] private readonly ArrayViewerTab _arrayView;
        /// <summary>
        /// Whether the bottom array row is currently expanded; SetArrayRowHeight turns this into a
        /// height.
        /// </summary>
        private bool _showArray = false;
        /// <summary>
        /// The horizontal offset captured before a bring-into-view request, restored on the next
        /// scroll change while treeViewResetHorizScroll is set.
        /// </summary>
        private double treeViewHorizScrollPos;
        private bool treeViewResetHorizScroll;
        private ScrollViewer treeViewScrollViewer;

        public FormulaParserView([NotNull] IFormsetViewModel formsetViewModel, [NotNull] IActiveFormsetElement activeElement, string formula)
        {
            InitializeComponent();
            ValueColumn.Width = new GridLength(Settings.Default.FormulaParserValueWidth);
            ArrayRow.Height = new GridLength(Settings.Default.FormulaParserArrayHeight);
            _viewModel = new FormulaTreeViewModel(formsetViewModel, activeElement, formula);
            _arrayView = new ArrayViewerTab();
            // The style collapses each item container of the bottom panel, so the single array tab
            // is shown without a visible tab header.
            var style = new Style();
            style.Setters.Add(new Setter(VisibilityProperty, Visibility.Collapsed));
            BottomPanelTab.ItemContainerStyle = style;
            BottomPanelTab.Items.Add(_arrayView);
            // Overrides the height just restored: the row stays hidden until a node with an array
            // value is selected, and SetArrayRowHeight then reapplies the saved height.
            ArrayRow.Height = new GridLength(0);
            DataContext = _viewModel;
        }

        private void FormulaTreeNodeChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            var show = false;
            //If this is showing an array, open up the array view
            var node = e.NewValue as FormulaTreeNode;
            if (node != null)
            {
                // Re-evaluates rather than using node.Value, because Value holds only a truncated
                // display string.
                var curValue = _viewModel.ReevaluateFormula(node.Formula);
                ITable table = null;
                IValueArray arrayData = null;
                // Any other value type leaves arrayData null, so the row collapses.
                switch (curValue.ValueType)
                {
                    case VariantTypeInfo.CellDataArray:
                        var cellDataArray = curValue.ActualValue<ICellDataArray>();
                        arrayData = cellDataArray.ValueArray;
                        table = new TableAdapter(cellDataArray);
                        break;
                    case VariantTypeInfo.ValueArray:
                        arrayData = curValue.ActualValue<IValueArray>();
                        table = new ValueArrayTableAdapter(arrayData);
                        break;
                }

                if (arrayData != null)
                {
                    var data = table.ToDataTable("ArrayData");
                    ActiveFormsetInspector.AddHiddenColumns(arrayData, data);
                    var displayData = new InspectorWatchItemProperty
                    {
                        Name = "ArrayData",
                        Value = data
                    };
                    _arrayView.Update(displayData);
                    show = true;
                }
            }
            // This is also reached when the new selection is not a FormulaTreeNode, such as a
            // cleared selection, which hides the array row.
            _showArray = show;
            SetArrayRowHeight();
        }

        private void SetArrayRowHeight()
        {
            ArrayRow.Height = _showArray ? new GridLength(Settings.Default.FormulaParserArrayHeight) : new GridLength(0);
        }

        private bool IsArrayHeightTooSmall(double height)
        {
            return Math.Abs(height - 0) < 0.1;
        }

        private double CalcArrayHeightRequirement()
        {
            ArrayRow.Height = new GridLength(ParsedResults.ActualHeight / 2);
            BottomPanelTab.UpdateLayout();
            FrameworkElement presenter = BottomPanelTab;
            double desiredHeight = 0;
            if (presenter != null)
            {
                if (!presenter.IsMeasureValid)
                    presenter.Measure(new Size(Int32.MaxValue, ParsedResults.ActualHeight / 2));

                desiredHeight = presenter.DesiredSize.Height;
            }
            return desiredHeight;
        }

        private void GridSplitter_DragCompleted(object sender, DragCompletedEventArgs e)
        {
            // Saves the column width so the next FormulaParserView constructor can restore it.
            Settings.Default.FormulaParserValueWidth = ValueColumn.Width.Value;
            Settings.Default.Save();
        }

        private void BottomPanelGridSplitter_DragCompleted(object sender, DragCompletedEventArgs e)
        {
            Settings.Default.FormulaParserArrayHeight = ArrayRow.Height.Value;
            Settings.Default.Save();
        }

        /// <summary>
        /// Any binding transfer into this text block collapses the array row until a node is
        /// selected again.
        /// </summary>
        private void TextBlock_TargetUpdated(object sender, DataTransferEventArgs e)
        {
            _showArray = false;
            SetArrayRowHeight();
        }

        /// <summary>
        /// Every resize resets the columns to a 4:6 star ratio. For example, 1000 px of star width
        /// becomes 400 and 600, replacing the width restored from Settings.
        /// </summary>
        private void FormulaParserView_OnSizeChanged(object sender, SizeChangedEventArgs e)
        {
            ValueColumn.Width = new GridLength(4, GridUnitType.Star);
            FormulaColumn.Width = new GridLength(6, GridUnitType.Star);
        }

        /// <summary>
        /// Finds the template's scroll viewer once and caches it, subscribing to its ScrollChanged
        /// event. Each bring-into-view request then records the current horizontal offset, so the
        /// next scroll change can move the view vertically while snapping back horizontally.
        /// </summary>
        private void PreventHorizontalScrolling(object sender, RequestBringIntoViewEventArgs e)
        {
            var treeView = sender as TreeView;
            if (treeViewScrollViewer == null)
            {
                // Find the scoll-viewer part in the TreeView template
                treeViewScrollViewer = treeView.Template.FindName("_tv_scrollviewer_", treeView) as ScrollViewer;
                if (treeViewScrollViewer != null)
                    treeViewScrollViewer.ScrollChanged += TreeViewScrollViewerScrollChanged;
            }

            treeViewResetHorizScroll = true;
            treeViewHorizScrollPos = treeViewScrollViewer.HorizontalOffset;
        }

        private void TreeViewScrollViewerScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            if (treeViewResetHorizScroll)
                treeViewScrollViewer.ScrollToHorizontalOffset(treeViewHorizScrollPos);
        
            treeViewResetHorizScroll = false;
        }
    }

    /// <summary>
    /// One node of the formula tree, whose Children, Formula, Value and Reference are bound by the
    /// view.
    /// </summary>
    [PublicAPI]
    public class FormulaTreeNode
    {
        private readonly IFormset _formset;
        private readonly string _formula;
        private readonly IAstNode _formulaAst;
        private readonly string _value;
        private readonly string _reference;
        private readonly IList<FormulaTreeNode> _children = new List<FormulaTreeNode>();

        /// <summary>
        /// All work happens in the constructor and recurses through child nodes, so building the
        /// root parses and evaluates every function sub-expression once.
        /// </summary>
        public FormulaTreeNode(IFormset formset, IActiveFormsetElement activeCell, IAstNode formulaAst, string formula)
        {
            _formset = formset;

            _formulaAst = formulaAst;
            _formula = formula;
            // The text is parsed into a stand-alone formula slot keyed by the active cell's
            // UniformId and evaluated against that cell.
            var formulaSlot = formset.CreateStandAloneFormula(activeCell.UniformId);
            Parser.Parse(formset.ParsingHost, activeCell, formulaSlot.GetFormulaBuilder(), _formula);
            var curFormulaValue = formulaSlot.Evaluate(activeCell);
            // For a reference result, its debug text is kept in Reference with a " <= " prefix,
            // and the value is then resolved so that Value shows what the reference points to.
            if (curFormulaValue.ValueType == RuntimeVariantTypeInfo.Reference)
            {
                _reference = " <= " + curFormulaValue.ToDebugString();
                curFormulaValue = ResolveValueVisitor.Resolve(new FormulaEvaluator(null, formset.ReferenceResolver, formset.ParsingHost.FunctionLibrary), curFormulaValue, false);
            }
            else
            {
                _reference = string.Empty;
            }

            switch (curFormulaValue.ValueType)
            {
                case VariantTypeInfo.CellDataArray:
                    var cellarray = curFormulaValue.ActualValue<ICellDataArray>();
                    _value = ConvertToString(cellarray);
                    break;
                case VariantTypeInfo.ValueArray:
                    var array = curFormulaValue.ActualValue<IValueArray>();
                    _value = ConvertToString(array);
                    break;
                default:
                    _value = curFormulaValue.ToDebugString();
                    break;
            }


            // Only function nodes (calls and operators) are expanded. Every other node type
            // becomes a leaf, even when its AST has children.
            switch (formulaAst.NodeType)
            {
                // Each child AST node is built into a formula and unparsed back to text. The
                // child's constructor then parses and evaluates that text again.
                case AstNodeType.Function:
                    foreach (var child in formulaAst.Children)
                    {
                        var childFormula = new BasicFormula();
                        Parser.Parse(formset.ParsingHost, activeCell, childFormula, child, false);
                        var childFormulastr = formset.Unparse(activeCell, childFormula);
                        _children.Add(new FormulaTreeNode(_formset, activeCell, child, childFormulastr));
                    }
                    break;
            }
        }

        /// <summary>
        /// Summarizes the array as "Arr: rows,cols" followed by at most 5 items. A 3×4 array has 12
        /// cells, so cnt is capped at 5 and hasMore selects the ", ...]" ending. A 2×2 array takes
        /// all 4 items and ends with "]".
        /// </summary>
        private static string ConvertToString(ICellDataArray array)
        {
            var builder = new StringBuilder();
            builder.Append("Arr: ");
            builder.Append(array.NumRows);
            builder.Append(",");
            builder.Append(array.NumCols);
            var max = 5;
            var hasMore = false;
            var cnt = array.NumRows * array.NumCols;
            if (cnt > max)
            {
                cnt = max;
                hasMore = true;
            }

            builder.Append(array.Items.Take(cnt).Select(c => c.Value.ToDebugString()).JoinWithDelimiter("[", ",", hasMore ? ", ...]" : "]"));
            return builder.ToString();

        }
        /// <summary>
        /// Same summary as the cell-data overload, except that the items are values themselves
        /// rather than cells whose Value is printed.
        /// </summary>
        private static string ConvertToString(IValueArray array)
        {
            var builder = new StringBuilder();
            builder.Append("Arr: ");
            builder.Append(array.NumRows);
            builder.Append(",");
            builder.Append(array.NumCols);
            var max = 5;
            var hasMore = false;
            var cnt = array.NumRows * array.NumCols;
            if (cnt > max)
            {
                cnt = max;
                hasMore = true;
            }

            builder.Append(array.Items.Take(cnt).Select(c => c.ToDebugString()).JoinWithDelimiter("[", ",", hasMore ? ", ...]" : "]"));
            return builder.ToString();
        }
        [NotNull]
        public IList<FormulaTreeNode> Children
        {
            get { return _children; }
        }

        [NotNull]
        public string Ast
        {
            // Recomputed from the AST on every read.
            get { return _formulaAst.ToString(); }
        }

        [NotNull]
        public string Formula
        {
            get { return _formula; }
        }

        [NotNull]
        public string Value
        {
            get { return _value; }
        }

        [NotNull]
        public string Reference
        {
            get { return _reference; }
        }
    }



}
