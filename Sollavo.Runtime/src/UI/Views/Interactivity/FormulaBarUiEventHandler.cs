/*
 * Handles keyboard and mouse input for the formula bar of a sheet. Return commits the sheet's edit
 * and Escape cancels it. Tab commits and, only if the commit succeeds, passes the same key event
 * on to the sheet's own handler. F9 evaluates the selected part of the formula text and puts the
 * result in place of it. A left click first runs the base class's focus handling, then starts
 * editing if the sheet is not already editing.
 */
using System.Windows;
using System.Windows.Input;

using Sollavo.Runtime.Calculation.Parser;
using Sollavo.Runtime.Structure.Forms;
using Sollavo.Runtime.Structure.Forms.Active;
using Sollavo.Runtime.UI.ViewModel;
using Sollavo.Runtime.UI.ViewModel.Sheet;
using Sollavo.Runtime.UI.ViewModel.Sheet.DesignTime;
using Sollavo.Runtime.UniformIds;

namespace Sollavo.Runtime.UI.Views.Interactivity
{
    public class FormulaBarUiEventHandler: SheetUiEventHandlerWithFocus<FormulaBarViewModel>
    {
        public override void PreviewKeyDown(FormulaBarViewModel context, KeyEventArgs e)
        {
            SheetViewModel sheet = context.Sheet;
            switch(e.Key) {
                case Key.Return:
                        sheet.CommitEdit();
                        e.Handled = true;
                    break;
                case Key.Escape:
                        sheet.CancelEdit();
                        e.Handled = true;
                    break;
                case Key.Tab:
                        // Handled is set before committing, so Tab is consumed even when the
                        // commit fails and nothing is forwarded.
                        e.Handled = true;
                        if (sheet.CommitEdit()) {
                            sheet.SheetUiEventHandler.PreviewKeyDown(sheet, e);
                        }
                    break;
                    case Key.F9:
                        HandlePartialFormulaEvaluation(sheet, context);
                        e.Handled = true;
                        break;

            }
        }

        private void HandlePartialFormulaEvaluation(ISimpleSheetViewModel sheet, FormulaBarViewModel context)
        {
            // With no selection or no bound cell, there is no partial formula to evaluate.
            if (context.SelectionLength == 0 || context.Cell == null) {
                return;
            }

            IFormset formset = sheet.FormsetViewModel.Formset;
            // Only an id that resolves to something navigable can serve as the context in which
            // the fragment is parsed and evaluated.
            var navigable = formset.ResolveId(context.Cell.UniformId) as INavigableByUniformId;

            if (navigable != null) { 
                IStandAloneFormula formula = formset.CreateStandAloneFormula(context.Cell.UniformId);

                // Parses just the selected substring. For example, text "=A1+2*3" with start 4 and
                // length 3 parses "2*3". A parse failure leaves the text unchanged.
                if (!Parser.Parse(formset.ParsingHost, navigable, formula.GetFormulaBuilder(),
                        context.Text.Substring(context.SelectionStart, context.SelectionLength))) {
                    return;
                }

                var value = formula.Evaluate(navigable).TryAsString;

                if (value.IsSuccess) {
                    // Both values are saved before SelectionLength is cleared: the splice needs
                    // the old length, and the new selection needs the old start.
                    int selectionStart = context.SelectionStart;
                    int selectionLength = context.SelectionLength;
                    context.SelectionLength = 0;
                    // Splices the result over the selection. With "=A1+2*3", start 4, length 3 and
                    // result "6", Text becomes "=A1+6", and the selection then covers "6" (start
                    // 4, length 1).
                    context.Text = context.Text.Substring(0, context.SelectionStart)
                                                       + value.Value
                                                       + context.Text.Substring(context.SelectionStart + selectionLength);
                    context.SelectionStart = selectionStart;
                    context.SelectionLength = value.Value.Length;
                }
            }
        }

        public override void PreviewLeftButtonDown(FormulaBarViewModel context, MouseButtonEventArgs e, Point pt)
        {
            SheetViewModel sheet = context.Sheet;
            // The base call sets focus before editing begins. This handler passes true to
            // BeginEdit, where the rich edit handler passes false.
            base.PreviewLeftButtonDown(context, e, pt);
            if(sheet.EditingState != EditingState.Editing) {
                sheet.BeginEdit(true);
            }
        }
    }
}
