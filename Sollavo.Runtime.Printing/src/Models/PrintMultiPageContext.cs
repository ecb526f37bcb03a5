/*
 * Builds a page view bound to a live item collection so that items can be added and removed while
 * the same page stays in use. CreateView must run first: until then Items is null, and AddItem,
 * RemoveItem and ItemsRemaining would fail.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Controls;

namespace Sollavo.Runtime.Printing.Models
{
    public class PrintMultiPageContext<T>
    {
        private Func<ObservableCollection<T>, Page> _viewFactory;
        private Page _page;

        public PrintMultiPageContext(Func<ObservableCollection<T>, Page> viewFactory)
        {
            _viewFactory = viewFactory;
        }

        public ObservableCollection<T> Items { get; private set; }

        public Page CreateView()
        {
            // Each call starts a fresh collection and replaces the stored page, so earlier views
            // stop receiving updates.
            Items = new ObservableCollection<T>();

            _page = _viewFactory(Items);

            return _page;
        }

        public Page AddItem(T item)
        {
            Items.Add(item);
            return _page;
        }

        public Page RemoveItem(T item)
        {
            Items.Remove(item);
            return _page;
        }

        public bool ItemsRemaining()
        {
            return Items.Any();
        }
    }
}
