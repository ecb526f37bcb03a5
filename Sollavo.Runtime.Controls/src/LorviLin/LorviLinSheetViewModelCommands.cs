using System.Windows.Input;

namespace Sollavo.Runtime.Controls.LorviLin
{
    /// <summary>
    /// A static class that holds all available commands for a specific presentation model type.
    /// </summary>
    public static class LorviLinSheetViewModelCommands
    {
        #region Keyboard Commands
        /// <summary>
        /// Commands the required entry widget to go on to the next position.
        /// </summary>
        public static readonly ICommand NextRequiredCell = new RequiredNavigationCommand(System.Windows.Input.FocusNavigationDirection.Next);
        /// <summary>
        /// Commands the required entry widget to go on to the previous position.
        /// </summary>
        public static readonly ICommand PrevRequiredCell = new RequiredNavigationCommand(System.Windows.Input.FocusNavigationDirection.Previous);
        /// <summary>
        /// Commands the required entry widget to go on to the first position.
        /// </summary>
        public static readonly ICommand FirstRequiredCell = new RequiredNavigationCommand(System.Windows.Input.FocusNavigationDirection.First);
        /// <summary>
        /// Commands the required entry widget to go on to the last position.
        /// </summary>
        public static readonly ICommand LastRequiredCell = new RequiredNavigationCommand(System.Windows.Input.FocusNavigationDirection.Last);
        /// <summary>
        /// Required Left Cell Command.
        /// </summary>
        public static readonly ICommand LeftCell = new DirectionNavigationCommand(System.Windows.Input.FocusNavigationDirection.Left);
        /// <summary>
        /// Required Right Cell Command.
        /// </summary>
        public static readonly ICommand RightCell = new DirectionNavigationCommand(System.Windows.Input.FocusNavigationDirection.Right);
        /// <summary>
        /// Required Up Cell Command.
        /// </summary>
        public static readonly ICommand UpCell = new DirectionNavigationCommand(System.Windows.Input.FocusNavigationDirection.Up);
        /// <summary>
        /// Required Down Cell Command.
        /// </summary>
        public static readonly ICommand DownCell = new DirectionNavigationCommand(System.Windows.Input.FocusNavigationDirection.Down);

        /// <summary>
        /// Fired by the 'down' arrow for the list.
        /// </summary>
        public static readonly ICommand ShowCellValueList = new ShowCellValueListCommand();
       
        /// <summary>
        /// Sends a 'JumpTo' event on the EventAggregator. This is interpreted by the shell as
        /// an events that will cause navigation to happen asynchronously.
        /// </summary>
        public static readonly ICommand JumpTo = new JumpToCommand();
        #endregion Keyboard Commands
    }
}
