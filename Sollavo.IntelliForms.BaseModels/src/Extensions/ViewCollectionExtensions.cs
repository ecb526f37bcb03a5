namespace Sollavo.IntelliForms.BaseModels.Extensions
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Collections.Specialized;
    using System.Linq;
    using System.Reactive.Disposables;
    using System.Windows;
    using System.Windows.Input;

    using Sollavo.Core;

    /// <summary>
    /// Mirrors a view model's KeyBinding list into a WPF InputBindingCollection and keeps them in
    /// step.
    /// </summary>
    public static class ViewCollectionExtensions
    {
        /// <summary>
        /// Holds one entry per view model collection: its target collection and the bindings
        /// restored on every reset. It is static and unlocked, and SynchronizeInputBindings checks
        /// it is on the UI thread.
        /// </summary>
        private static readonly Dictionary<ObservableCollection<KeyBinding>, Tuple<InputBindingCollection, InputBinding[]>> RegisteredCollections = new Dictionary<ObservableCollection<KeyBinding>, Tuple<InputBindingCollection, InputBinding[]>>();

        /// <summary>
        /// The returned handle stops the mirroring. Disposing it leaves in place whatever bindings
        /// inputBindings holds at that moment.
        /// </summary>
        public static IDisposable SynchronizeInputBindings(
            this InputBindingCollection inputBindings,
            ObservableCollection<KeyBinding> viewModelCollection,
            params InputBinding[] includeOnReset)
        {
            // NB: InputBindingCollection is a DependencyObject, thus UI-Thread bound.
            Application.Current.Dispatcher.VerifyAccess();

            // Register the collection so we can reset it just like WPF would
            // ==
            // Important protocol: before we add any InputBindings to the viewModelCollection
            // the InputBindingCollection must already be synchronized. Otherwise controls
            // could get confused because of a missing input binding for a command.
            // ==
            // WPF allows having multiple InputBindingCollections, each presenting a list of InputBindings
            // to the hosting UI element. WPF resets the input bindings collection when the
            // collection changes.
            includeOnReset = includeOnReset.Concat(inputBindings.OfType<InputBinding>()).ToArray();
            // includeOnReset now also holds the bindings that were on the view before syncing, so
            // each reset puts them back after the view model's own bindings.
            RegisteredCollections[viewModelCollection] = Tuple.Create(inputBindings, includeOnReset);
            viewModelCollection.CollectionChanged += ViewModelOnCollectionChanged;
            // The initial reset makes inputBindings match the view model list before any later Add
            // or Remove is applied to it.
            ViewModelOnCollectionChanged(viewModelCollection, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));

            return Disposable.Create(
                () =>
                    {
                        viewModelCollection.CollectionChanged -= ViewModelOnCollectionChanged;
                        RegisteredCollections.Remove(viewModelCollection);
                    });
        }

        private static void ViewModelOnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            var viewModelCollection = (ObservableCollection<KeyBinding>)sender;
            var registration = RegisteredCollections[viewModelCollection];
            var inputBindings = registration.Item1;

            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    // Add and Remove touch only the changed items. Added bindings go to the end,
                    // so the order can drift from the view model's order.
                    e.NewItems.OfType<InputBinding>().ForEach(i => inputBindings.Add(i));
                    break;
                case NotifyCollectionChangedAction.Remove:
                    e.OldItems.OfType<InputBinding>().ForEach(inputBindings.Remove);
                    break;
                // Replace, Move and Reset all land here and rebuild the collection. For example, 2
                // view model bindings plus 1 retained binding give 3 entries.
                default:
                    // Reset collection: re-add all bindings
                    inputBindings.Clear();
                    inputBindings.AddRange(viewModelCollection.Concat(registration.Item2).ToArray());
                    break;
            }
        }
    }
}
