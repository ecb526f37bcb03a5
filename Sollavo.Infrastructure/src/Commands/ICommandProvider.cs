/*
 * The typed provider pairs one named command with a view model; the untyped one looks commands up
 * by name.
 */
using System.Windows.Input;
using Prism.Commands;

namespace Sollavo.Infrastructure.Commands
{
    public interface ICommandProvider<TViewModel> 
    {
        TViewModel ViewModel { get; set; }
        string Name { get; }
        DelegateCommand<object> Command { get; }
    }

    public interface ICommandProvider
    {
        ICommand this[string name] { get; }
    }
}
