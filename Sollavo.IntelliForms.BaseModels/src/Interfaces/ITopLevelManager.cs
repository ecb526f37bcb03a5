/*
 * Declares a top level manager with a preference title, its view model and the input bindings it
 * supplies.
 */
namespace Sollavo.IntelliForms.BaseModels.Interfaces
{
    using System.Collections.Generic;
    using System.Windows.Input;

    public interface ITopLevelManager
    {
        string PreferenceTitle { get; }
        ITopLevelManagerViewModel ViewModel { get; }

        IEnumerable<InputBinding> InputBindings { get; }
    }
}
