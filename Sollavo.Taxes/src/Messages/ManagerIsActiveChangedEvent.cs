using System.Windows.Input;
using Prism.Events;

namespace Sollavo.Taxes.Messages
{
    /// <summary>
    /// Published by a tabbed manager view when it becomes active or inactive.
    /// </summary>
    public class ManagerIsActiveChanged : PubSubEvent<ManagerIsActiveChangedEventArgs>
    {
    }

    /// <summary>
    /// Whether the manager is now active, and the input bindings of its view.
    /// </summary>
    public class ManagerIsActiveChangedEventArgs
    {
        public bool IsActive { get; set; }

        public InputBindingCollection ShortCutBindings { get; set; }
    }
}
