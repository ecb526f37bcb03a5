namespace Sollavo.IntelliForms.BaseModels.Plugins
{
    using System.Windows;
    using System.Windows.Input;

    /// <summary>
    /// A plugin's command bound to an event of a named control of the manager's view.
    /// </summary>
    public class PluginControlBinding
    {
        public PluginControlBinding(string control, RoutedEvent routedEvent, ICommand command, object commandParameter)
        {
            Control = control;
            RoutedEvent = routedEvent;
            Command = command;
            CommandParameter = commandParameter;
        }

        public string Control { get; private set; }
        public RoutedEvent RoutedEvent { get; private set; }
        public ICommand Command { get; private set; }
        public object CommandParameter { get; private set; }
    }
}
