/*
 * Turns a formula into screen rectangles for the cells it references on the active sheet. The
 * formula is parsed, reference nodes are collected from the syntax tree and de-duplicated. Each
 * local cell, local name or local range reference is resolved to a sheet cell and then to the view
 * element bound to it, whose position and size give the rectangle. Each result carries the
 * reference's text, which CreateHighlightedText looks for in the formula, and a colour taken in
 * turn from a palette.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using Sollavo.Runtime.Calculation.Ast;
using Sollavo.Runtime.Calculation.Parser;
using Sollavo.Runtime.Structure.Forms;
using Sollavo.Runtime.UI.ViewModel;
using Sollavo.Runtime.UI.ViewModel.Sheet.Elements;

namespace Sollavo.Runtime.Controls.Diagnostics
{
    public static class HighlightFinder
    {
        static readonly Color[] HighlightColors = { Colors.Red, Colors.Blue, Colors.Green, Colors.Orange, Colors.Magenta, Colors.Maroon, Colors.Turquoise, Colors.YellowGreen, Colors.CadetBlue, Colors.LightSkyBlue, Colors.PaleVioletRed, Colors.SlateBlue, Colors.OrangeRed, Colors.Lime };

        public static HighlightArea[] FindHighlights(this IFormsetViewModel formsetViewModel, string formula)
        {
            var formset = formsetViewModel.Formset;
            var activeSheetView = formsetViewModel.ActiveSheetView;
            // The sheet is looked up on the active form by the name of the active sheet view's
            // presentation, and no match gives an empty result.
            var activeSheet = formsetViewModel.ActiveFormView.Form.GetSheet(activeSheetView.Presentation.Name);
            return activeSheet == null ? new HighlightArea[0] :
                FindHighlights(formset.ParsingHost, formset, activeSheet, activeSheetView, formula, HighlightColors);
        }

        public static HighlightArea[] FindHighlights(IParsingHost parsingHost, IFormset formset, ISheet activeSheet, ISheetViewModel activeSheetView, string formula, Color[] highlightColors)
        {
            // Shared by the lambda below and incremented only when a highlight is actually
            // produced, so references that return null use up no colour. With the 14 default
            // colours, the 15th highlight is red again.
            var color = 0;

            return GetAllReferenceNodes(parsingHost.Parse(formula)).Select(s => s.ReferenceValue).Distinct().ToList().Select(
                n =>
                    {
                        ICell cell1 = null;
                        ICell cell2 = null;
                        switch (n.ReferenceType)
                        {
                            case AstReferenceType.LocalCell:
                                {
                                    var cellRef = (AstLocalCellReference)n;

                                    cell1 = activeSheet.Cell(cellRef.Cell.Position);
                                        break;
                                }
                            case AstReferenceType.LocalName:
                                {
                                    var nameRef = (AstLocalNameReference)n;
                                    cell1 = activeSheet.GetCellByLocalName(nameRef.Name);
                                    break;
                                }
                            case AstReferenceType.LocalRange:
                                {
                                    var rangeRef = (AstLocalRangeReference)n;
                                    cell1 = activeSheet.Cell(rangeRef.Cell1.Position);
                                    cell2 = activeSheet.Cell(rangeRef.Cell2.Position);
                                    break;
                                }
                            // Other reference kinds return null, as do cells that cannot be
                            // resolved and cells with no bound view element.
                            default:
                                return null;
                        }

                        if (cell1 == null) return null;

                        var cellEl1 =
                            activeSheetView.Cells.FirstOrDefault(c => c.BoundCell == cell1);

                        if (cellEl1 == null) return null;

                        // For a range whose second cell is missing or has no view element, only
                        // the first cell is highlighted.
                        var cellEl2 = cell2 == null ? null :
                            activeSheetView.Cells.FirstOrDefault(c => c.BoundCell == cell2);

                        var highlightArea = new Rect(cellEl1.Left, cellEl1.Top, cellEl1.Width, cellEl1.Height);
                        if (cellEl2 != null)
                            highlightArea.Union(new Rect(cellEl2.Left, cellEl2.Top, cellEl2.Width, cellEl2.Height));

                        var highlightColor = highlightColors[color++%highlightColors.Length];

                        return new HighlightArea(highlightArea, highlightColor, n.ToString());
                    }).WhereNotNull().ToArray();
        }

        static IEnumerable<IAstNode> GetAllReferenceNodes(IAstNode parent)
        {
            // Recursion stops at a reference node, so nodes below a reference are not collected
            // separately.
            return parent.NodeType == AstNodeType.Reference ? new[] { parent } : parent.Children.SelectMany(GetAllReferenceNodes);
        }
    }
}
