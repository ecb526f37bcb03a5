/*
 * Implements the "set-context" command. It builds a form key from the quoted or unquoted form name
 * and copy number and asks the inspector context to resolve it, with an optional sheet name. On
 * success it prints the new context's canonical uniform id; otherwise it prints an error naming
 * the form, the copy and any sheet. GetIntellisense suggests form names for the first argument and
 * that form's sheet names for the second.
 */
using System.Collections.Generic;
using System.ComponentModel;
using Opt;
using Sollavo.Runtime.Structure.Forms;
using Sollavo.Runtime.Structure.Forms.Common;
using Sollavo.Runtime.UniformIds;

namespace Sollavo.Runtime.Controls.Diagnostics.Commands
{
    /// <summary>
    /// Sets the form and sheet context used by evaluations and watches.
    /// </summary>
    [CommandAttribute("set-context")]
    [Description("Sets the scope that will be used to during evaluations and add-watches.")]
    public class SetContextCommand : InspectorCommandBase
    {
        public override void Execute(string[] arguments)
        {
            // An omitted -c option leaves FormCopy at the int default of 0, which is treated as
            // copy 1; "-c 3" selects copy 3.
            int copy = FormCopy == 0 ? 1 : FormCopy;
            FormKey formKey = FormKey.Create(RemoveQuotes(FormName), copy);
            string sheetName = RemoveQuotes(SheetName);
            // A false result leaves the command here without printing the context, because the
            // context may not have changed.
            if (!InspectorContext.ResolveContext(formKey, sheetName))
            {
                string message = string.Format("Error: Failed to set context to Form {0} Copy {1}", formKey.Name, formKey.InstanceId);
                if (!string.IsNullOrEmpty(sheetName))
                {
                    message = string.Format("{0} Sheet {1}", message, sheetName);
                }
                WriteLine(message);
                return;
            }
            WriteFormat("Context set to {0}", InspectorContext.EvaluationContext.UniformId.ToCanonicalString());
        }

        [Argument(Name = "Form", Optional = false, OrderIndex = 1)]
        [Description("Name of the form used for the evaluation context.")]
        public string FormName { get; set; }

        [IntegerOption("-c")]
        [IntegerOption("--copy")]
        [Description("Copy of the form used for the evaluation context.")]
        public int FormCopy { get; set; }

        [Argument(Name = "Sheet", Optional = true, OrderIndex = 2)]
        [Description("Name of the sheet used for the evaluation context.")]
        public string SheetName { get; set; }

        /// <summary>
        /// An iterator, so the formset is read only when the suggestions are enumerated. With two
        /// or more arguments nothing is suggested.
        /// </summary>
        public override IEnumerable<string> GetIntellisense(string[] args)
        {
            IFormset formset = InspectorContext.Formset;
            if (args.Length == 0)
            {
                foreach (IForm form in formset.Forms)
                {
                    yield return form.FormKey.Name;
                }
            }
            else if (args.Length == 1)
            {
                // A name that matches no form yields no sheet suggestions instead of throwing.
                IForm form = formset.GetForm(args[0]);
                if (form == null)
                {
                    yield break;
                }
                foreach (ISheet sheet in form.Sheets)
                {
                    yield return sheet.Name;
                }
            }
        }
    }
}
