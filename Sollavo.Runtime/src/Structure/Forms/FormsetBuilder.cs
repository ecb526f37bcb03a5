/*
 * Builds formsets in code by walking a form, then a sheet, then a cell context and setting values
 * or formulas there. Each step returns the same BuildContext, and each level needs the one above
 * it set first; otherwise a FormsetBuilderException names the missing call. Choosing a new form
 * clears the sheet and cell, and choosing a new sheet clears the cell, so a later cell call cannot
 * reach into the previous sheet. The formset is recalculated before it is handed out and before a
 * cell value is read.
 */
using System;
using Sollavo.Core.Matrix;
using Sollavo.Runtime.Calculation.Values;
using Sollavo.Runtime.Structure.Forms.Client;

namespace Sollavo.Runtime.Structure.Forms
{
    public static class FormsetBuilder
    {

        public static BuildContext WithFormset(IFormset formset)
        {
            return new BuildContext(formset);
        }

        public static BuildContext WithFormset(IFormsetFactory factory)
        {
            // Starts from a freshly created formset with no create flags.
            return new BuildContext(factory.Create(FormsetFactoryCreateFlags.None));
        }

        public class BuildContext
        {
            private readonly IFormset _formset;
            private ICell _activeCell;
            private IForm _activeForm;
            private ISheet _activeSheet;

            public BuildContext(IFormset formset)
            {
                _formset = formset;
            }

            public IFormset Formset
            {
                get
                {
                    // Recalculates so that formulas set through the builder have current results
                    // when the formset is returned.
                    _formset.Update(false);
                    return _formset;
                }
            }

            public BuildContext Id(Guid id)
            {
                _formset.Id = id;
                return this;
            }

            public BuildContext WithCell(string cellPos)
            {
                if (_activeSheet == null)
                    throw new FormsetBuilderException("WithCell({0}): You must call WithSheet to set a sheet context before calling WithCell".FormatWith(cellPos));

                // The sheet resolves the cell from its position text; the MatrixPos overload
                // passes the position's string form here.
                _activeCell = _activeSheet.Cell(cellPos);

                return this;
            }

            public BuildContext WithCell(MatrixPos cellPos)
            {
                return WithCell(cellPos.ToString());
            }

            public BuildContext SetValue(RuntimeValue value, int index = 0)
            {
                if (_activeCell == null)
                    throw new FormsetBuilderException("SetValue({0}): You must call WithCell to set a cell context before calling SetValue".FormatWith(value.ToString()));
                
                // Overwrites the active cell's value; the cell stays selected, so further calls
                // can chain on it.
                _activeCell.Value = value;
                return this;
            }

            public BuildContext SetFormula(string value, int index = 0)
            {
                if (_activeCell == null)
                    throw new FormsetBuilderException("SetFormual({0}: You must call WithCell to set a cell context before calling SetFormula".FormatWith(value));

                _activeCell.Formula = value;
                return this;
            }

            public BuildContext WithSheet(string sheetName)
            {
                if (_activeForm == null)
                    throw new FormsetBuilderException("WithSheet({0}): You must call WithForm to set a form context before calling WithSheet.".FormatWith(sheetName));

                // Reuses an existing sheet of that name and creates one only when the lookup
                // returns null.
                _activeSheet = _activeForm.GetSheet(sheetName) ?? _activeForm.CreateSheet(sheetName);

                if (_activeSheet == null)
                {
                    throw new FormsetBuilderException("WithSheet({0}): Unable to find or create the named sheet.".FormatWith(sheetName));
                }

                _activeCell = null;

                return this;
            }

            public BuildContext WithForm(string formName)
            {
                // Same get-or-create rule as for sheets, applied at form level.
                _activeForm = _formset.GetForm(formName) ?? _formset.CreateForm(formName);
                _activeCell = null;
                _activeSheet = null;

                return this;
            }

            public BuildContext ExecuteOnCellValue(Action<RuntimeValue> action)
            {
                if (_activeCell == null)
                    throw new FormsetBuilderException("ExecuteOnCellValue(action): You must call WithCell to set a cell context before calling ExecuteOnCellValue");

                // Recalculates first so the action sees a value computed from the formulas set so
                // far.
                _formset.Update(false);

                action(_activeCell.Value);
                return this;
            }
        }
    }

    public class FormsetBuilderException : Exception
    {
        public FormsetBuilderException(string message)
            : base(message)
        {
            
        }
    }
    
}
