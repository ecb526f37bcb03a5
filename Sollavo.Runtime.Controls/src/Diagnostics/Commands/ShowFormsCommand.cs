/*
 * Implements the "show-forms" command. It prints a header, then one line per form in the formset
 * giving its name, table name and instance id.
 */
using System.ComponentModel;
using Opt;
using Sollavo.Runtime.Structure.Forms;
using Sollavo.Runtime.Structure.Forms.Common;

namespace Sollavo.Runtime.Controls.Diagnostics.Commands
{
    /// <summary>
    /// Lists the forms in the formset.
    /// </summary>
    [CommandAttribute("show-forms")]
    [Description("Display a list of forms in the formset.")]
    public class ShowFormsCommand : InspectorCommandBase
    {
        public override void Execute(string[] arguments)
        {
            WriteLine("===== FORMS LIST =====");
            foreach (IForm form in InspectorContext.Formset.Forms)
            {
                FormKey formKey = form.FormKey;
                // Each line shows name, table name and instance id, the values needed to tell
                // copies of the same form apart.
                string line = string.Format("Name: {0} TableName:{1} Instance:{2}", formKey.Name, formKey.TableName, formKey.InstanceId);
                WriteLine(line);
            }
        }
    }
}
