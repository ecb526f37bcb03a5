/*
 * Base for command-driven item insertion: a Prism command, created on the first read of Command
 * and cached after that, passes its command parameter to the subclass's InsertItem, while the view
 * factory is only stored here for subclasses to use.
 */
using System;

namespace Sollavo.UI.Wpf.UI
{
    public abstract class ItemInserter<T>
    {
        private readonly Func<T> _viewFactory;
        private Prism.Commands.DelegateCommand<object> _InsertItemCommand;

        public ItemInserter(Func<T> viewFactory)
        {
            _viewFactory = viewFactory;
        }

        public Func<T> ViewFactory => _viewFactory;

        public Prism.Commands.DelegateCommand<object> Command => _InsertItemCommand
            ?? (_InsertItemCommand = new Prism.Commands.DelegateCommand<object>(InsertItem));

        public abstract void InsertItem(object manager);
    }
}
