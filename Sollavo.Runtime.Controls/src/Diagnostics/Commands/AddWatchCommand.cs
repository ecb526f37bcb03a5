using System.ComponentModel;
using Opt;
using Sollavo.Core.Matrix;
using Sollavo.Runtime.Structure.Forms.Common;
using Sollavo.Runtime.UniformIds;

namespace Sollavo.Runtime.Controls.Diagnostics.Commands
{
    /// <summary>
    /// Command used to add a watch to the inspector.  Currently two watch types are supported:
    /// 
    /// - Cell Watch:       A cell watch has two parts:  formset context and cell position.  Any cell on any sheet or form can be
    ///                     specified as long as a context is set.  Cell watch have the reactive properties of the Runtime.
    /// 
    /// - Free Standing:    A waych consisting of pure calculation,  not associated with a form.   Free standing watches are useful for
    ///                     defining qualities functions.
    /// </summary>
    /// <remarks>The context of the watch is defined by a context provider and defaults to the ActiveFormset.</remarks>
    [CommandAttribute("add-watch")]
    [Description("Adds a watch to the inspector.  Supported Watch types are: Cell, Free Standing Formula")]
    public class AddWatchCommand : InspectorCommandBase
    {
        #region ICommand Members

        /// <summary>
        /// The checks below run in order: an evaluation context is required, then exactly one of
        /// position or formula. A failed check writes a message and returns without adding
        /// anything.
        /// </summary>
        public override void Execute(string[] arguments)
        {
            INavigableByUniformId context = InspectorContext.EvaluationContext;
            if (context == null)
            {
                WriteLine("No evaluation context has been set - unable to set a watch");
                return;
            }
            // Neither a cell position nor a formula was given, so there is nothing to watch.
            if (string.IsNullOrEmpty(CellPosition) && string.IsNullOrEmpty(Formula))
            {
                WriteLine("A formula or cell position is required - unable to set a watch");
                return;
            }
            // Position and formula are mutually exclusive because they create different watch
            // kinds.
            if (!string.IsNullOrEmpty(CellPosition) && !string.IsNullOrEmpty(Formula))
            {
                WriteLine("Specifying both a formula and a cell position is not allowed - unable to set a watch");
                return;
            }

            var inspector = InspectorContext.Inspector;
            if (!string.IsNullOrEmpty(CellPosition))
            {
                // A cell watch is tied to the context's uniform id, so it follows that form and
                // sheet rather than the formula context.
                var pos = MatrixPos.Parse(CellPosition);
                inspector.AddCellWatch(context.UniformId, pos);
            }
            else
            {
                // Trailing positional words are appended to the formula, so an unquoted formula
                // that the parser split apart is rebuilt.
                string formula = Formula+ ContactArgs(arguments);
                if (!string.IsNullOrEmpty(formula))
                {
                    // The watch name is generated from the "WATCH.#" pattern. It is written back
                    // so the user can refer to the watch.
                    string name = InspectorContext.CreateWatchName("WATCH.#");
                    inspector.AddFreeFormulaWatch(name, formula, context);
                    WriteFormat("Created Watch: {0}", name);
                }
            }
        }

        [StringOption("-p")]
        [StringOption("--pos")]
        [Description("The cell position on the current sheet context to set the watch on.")]
        public string CellPosition { get; set; }

        [StringOption("-f")]
        [StringOption("--formula")]
        [Description("The formula to use when creating a free standing watch.")]
        public string Formula { get; set; }

        [StringOption("-n")]   
        [StringOption("--name")]
        [Description("The name to use when creating a free standing watch.")]
        public string Name { get; set; }
        #endregion
    }
}
