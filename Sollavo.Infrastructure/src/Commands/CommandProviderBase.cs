/*
 * Base for command providers that hold their view model only through a weak reference, so the
 * provider alone never keeps it alive; subclasses supply the command name and the command itself.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using Prism.Commands;

namespace Sollavo.Infrastructure.Commands
{
    public abstract class CommandProviderBase<T> : ICommandProvider<T> where T : class
    {
        public T ViewModel
        {
            get
            {
                T viewModelTarget;
                if (!_viewModel.TryGetTarget( out viewModelTarget ))
                {
                    // Once the view model has been collected, the getter returns null instead of
                    // throwing.
                    return default( T );
                }
                return viewModelTarget;
            }
            set => _viewModel = new WeakReference<T>( value );
        }

        /// <summary>
        /// Starts as a weak reference to null, so the getter works before any view model is
        /// assigned.
        /// </summary>
        private WeakReference<T> _viewModel = new WeakReference<T>( default( T ) );

        public abstract string Name { get; }
        public abstract DelegateCommand<object> Command { get; }
    }
}
