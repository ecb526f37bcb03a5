/*
 * Rectangle element that runs a command, passing its own sheet as the command parameter.
 */
using System;
using System.Windows.Input;
using Sollavo.Runtime.Structure.Forms;

namespace Sollavo.Runtime.UI.ViewModel.Sheet.Elements
{
    public class WidgetElement : RectangleElement
    {
        public WidgetElement(SheetViewModel sheet, ICommand command) : base(sheet)
        {
            Command = command;
        }

        public ICommand Command { get; private set; }

        /// <summary>
        /// Calls Execute directly with the sheet, without asking CanExecute first.
        /// </summary>
        public void ExecuteCommand()
        {
            Command.Execute(Sheet);
        }

        public RelativePosition RelativePosition { get; set; }

        public String ImageSource { get; set; }

        public string Name { get; set; }

        /// <summary>
        /// Builds a placeholder widget with zero size, disabled, and bound to
        /// SheetViewModelCommands.Null, so it takes up no space.
        /// </summary>
        public static WidgetElement CreateNull(SheetViewModel viewModel)
        {
            return new WidgetElement(viewModel, SheetViewModelCommands.Null)
            {
                Width = 0,
                Height = 0,
                Enabled = false,
            };
        }
    }
}
