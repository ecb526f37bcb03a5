/*
 * Implements SHEETGET, which lists the sheets whose names match a regular expression as a table of
 * text. Call checks the argument count and passes the arguments to Implementation. Implementation
 * reads the pattern and the requested column names, then collects the matching sheets from the
 * active view models. It writes one row per match. Asking for the #bookname column widens the
 * search from the calling form to every form, and any other unrecognised column name still takes a
 * column but stays empty.
 */
using Sollavo.Runtime.Structure.Forms.Active;
using Sollavo.Core;
using Sollavo.Core.Matrix;
using Sollavo.Core.Values;
using Sollavo.Runtime.Calculation.FunctionSupport;
using Sollavo.Runtime.Calculation.Reference;
using Sollavo.Runtime.Calculation.Values;
using Sollavo.Runtime.Calculation.Values.Arrays;
using Sollavo.Runtime.Structure.Forms;
using Sollavo.Runtime.Structure.Forms.Common;
using Sollavo.Runtime.UI.ViewModel;
using Sollavo.Runtime.UniformIds;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace Sollavo.Runtime.Calculation.Functions
{
    [FunctionMetadata(481)]
    public class RuntimeFunctionSheetget : IRuntimeFunction
    {
        /// <summary>
        /// These column names are recognised in the optional arguments and compared ordinally,
        /// ignoring case; the #bookname one selects the table-name column and also switches the
        /// search to every form.
        /// </summary>
        private const string SHG_SHEETNAME = "#sheetname";
        private const string SHG_BOOKNAME = "#bookname";
        private const string SHG_JOINTKEY = "#key";

        /// <summary>
        /// Accepts the pattern plus 1 to 29 column names; any other count records an error event
        /// and returns the invalid-value error.
        /// </summary>
        public Variant Call(IRuntimeFunctionContext context, FunctionArguments<Variant> arguments)
        {
            if (arguments.NumArguments < 2 || arguments.NumArguments > 30)
            {
                context.RecordErrorEvent("wrong number of arguments to function SHEETGET");
                return RuntimeValueProxy.RuntimeErrorInvalidValue;
            }
            else
            {
                return this.Implementation(context, arguments);
            }
        }

        public Variant Implementation(IRuntimeFunctionContext context, FunctionArguments<Variant> arguments)
        {
            IFormset formset = context.GetParentFormset();
            if (formset == null)
            {
                return RuntimeValueProxy.RuntimeErrorInvalidValue;
            }
            // Registers the form list and the view-model provider as indirect precedents, so the
            // result also depends on them; this happens after the formset check but before every
            // later early return.
            context.AddIndirectPrecendent(formset.GetSpecialPrecedent("FormList"));
            context.AddIndirectPrecendent(formset.GetSpecialPrecedent("ViewModelInfoProvider"));

            // The first argument is the regular expression; each remaining argument, in order,
            // names one output column.
            string spr = arguments.PopArg().AsString;
            List<string> list = new List<string>();
            while (arguments.HasArgsRemaining)
            {
                list.Add(arguments.PopArg().AsString);
            }

            Regex regex;
            try
            {
                regex = new Regex(spr, RegexOptions.None, Constants.RegexTimeout);
                // A trial match runs right after construction, so an invalid pattern or a failing
                // match surfaces here; any exception becomes the invalid-value error.
                regex.IsMatch("x");
            }
            catch (Exception)
            {
                return RuntimeValueProxy.RuntimeErrorInvalidValue;
            }

            IActiveViewModelInfoProvider viewModelInfoProvider = formset.ActiveViewModelInfoProvider;
            if (viewModelInfoProvider == null)
            {
                return RuntimeValueProxy.RuntimeErrorNotAvailable;
            }

            // Zero-based positions in the column-name list, or -1 when that name was not
            // requested; if a name appears twice, the later position wins.
            int textCOLINDEX = -1;
            int sheetCOLINDEX = -1;
            int jointKEYCOLINDEX = -1;
            for (int i = 0; i < list.Count; i++)
            {
                string requestedColName = list[i];
                if (requestedColName.Equals(SHG_BOOKNAME, StringComparison.OrdinalIgnoreCase))
                {
                    sheetCOLINDEX = i;
                }
                else if (requestedColName.Equals(SHG_SHEETNAME, StringComparison.OrdinalIgnoreCase))
                {
                    textCOLINDEX = i;
                }
                else if (requestedColName.Equals(SHG_JOINTKEY, StringComparison.OrdinalIgnoreCase))
                {
                    jointKEYCOLINDEX = i;
                }
            }

            List<Tuple<string, string, string>> sheetNames = new List<Tuple<string, string, string>>();
            // Without #bookname, only the sheets of the form that holds the formula are searched;
            // a missing form or view model gives the invalid-value error.
            if (sheetCOLINDEX == -1)
            {
                IForm currentForm = context.GetParentForm();
                if (currentForm == null)
                {
                    return RuntimeValueProxy.RuntimeErrorInvalidValue;
                }
                IFormViewModel viewModel = viewModelInfoProvider.FormViewModels
                    .FirstOrDefault(x => currentForm.Id.Equals(x.FormKey));
                if (viewModel == null)
                {
                    return RuntimeValueProxy.RuntimeErrorInvalidValue;
                }
                IEnumerable<string> viewModel_SheetNames = viewModel.GetSheetNames(true);
                foreach (string sheetName in viewModel_SheetNames)
                {
                    if (regex.IsMatch(sheetName))
                    {
                        // Tuples are (sheet name, table name, sheet name); only Item2 and Item3
                        // are read below.
                        sheetNames.Add(new Tuple<string, string, string>(sheetName, currentForm.Id.TableName, sheetName));
                    }
                }
            }
            else
            {
                foreach (IFormViewModel viewModel2 in viewModelInfoProvider.FormViewModels)
                {
                    IEnumerable<string> viewModel_SheetNames2 = viewModel2.GetSheetNames(true);
                    foreach (string sheetName in viewModel_SheetNames2)
                    {
                        if (regex.IsMatch(sheetName))
                        {
                            sheetNames.Add(new Tuple<string, string, string>(sheetName, viewModel2.Form.TableName, sheetName));
                        }
                    }
                }
            }

            // The array has one row per match and one column per requested name, with every cell
            // starting as an empty string, so zero matches give an empty array and unknown names
            // give blank columns; the array is 1-based, hence the +1 offsets.
            CalcValueArray valueArray = new CalcValueArray(sheetNames.Count, list.Count, string.Empty);
            if (sheetCOLINDEX > -1)
            {
                valueArray.SetColumnName(sheetCOLINDEX + 1, "DOS Name");
            }
            if (textCOLINDEX > -1)
            {
                valueArray.SetColumnName(textCOLINDEX + 1, "SheetName");
            }
            if (jointKEYCOLINDEX > -1)
            {
                valueArray.SetColumnName(jointKEYCOLINDEX + 1, "Key");
            }
            for (int row = 1; row < sheetNames.Count + 1; row++)
            {
                string sheetName = string.Empty;
                string tableName = string.Empty;
                Tuple<string, string, string> tuple = sheetNames[row - 1];
                if (textCOLINDEX > -1 || jointKEYCOLINDEX > -1)
                {
                    sheetName = tuple.Item3;
                }
                if (sheetCOLINDEX > -1 || jointKEYCOLINDEX > -1)
                {
                    // Every occurrence of .VTS is removed, case-sensitively; for table BUDGET.VTS
                    // and sheet Q1, the key column gets BUDGET.Q1.
                    tableName = tuple.Item2.Replace(".VTS", string.Empty);
                }
                if (sheetCOLINDEX > -1)
                {
                    valueArray.SetItem(row, sheetCOLINDEX + 1, Variant.Create(tableName));
                }
                if (textCOLINDEX > -1)
                {
                    valueArray.SetItem(row, textCOLINDEX + 1, Variant.Create(sheetName));
                }
                if (jointKEYCOLINDEX > -1)
                {
                    valueArray.SetItem(row, jointKEYCOLINDEX + 1, Variant.Create(tableName + "." + sheetName));
                }
            }

            return RuntimeValueProxy.Create(valueArray);
        }
    }
}
