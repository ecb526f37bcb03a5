namespace Sollavo.IntelliForms.BaseModels.Interfaces
{
    using System;
    using System.Windows;
    using System.Windows.Input;

    public interface IPluginHost : IDisposable
    {
        /// <summary>
        /// Gets the name of the contract under which the plugin was loaded.
        /// This contract is used to filter the commands loaded into this host.
        /// </summary>
        string ContractName { get; }

        /// <summary>
        /// rank is a double, which leaves room between existing values, for example 1.5 between 1
        /// and 2. path is passed as separate segments.
        /// </summary>
        IDisposable AddMenuItem(IPluginCommand command, double rank, params string[] path);
        IDisposable AddToolbarItem(IPluginCommand command, double rank, params string[] path);
        IDisposable AddKeyBinding(IPluginCommand command);
        /// <summary>
        /// control is identified by name, and commandParameter defaults to null.
        /// </summary>
        IDisposable AddControlBinding(string control, RoutedEvent ev, ICommand command, object commandParameter = null);
        IDisposable AddUiElement(string regionName, object element);
        T Resolve<T>();
    }
}
