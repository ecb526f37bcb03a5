/*
 * Builds a fixed previous/next chain over the sheet items that pass a selector, in the order a
 * supplied sorter gives, and answers focus moves from it. The constructor filters, sorts and links
 * the items once, so items added later cannot be reached through the lookup. Next and Previous
 * step along the chain and stop at its ends rather than wrapping. First and Last jump to the
 * chain's ends, and an item outside the chain keeps focus where it is. Every answer goes through
 * the element getter, which turns an item into the view model element to focus.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using Sollavo.Runtime.UI.ViewModel.Sheet.Elements;

namespace Sollavo.Runtime.UI.ViewModel.Sheet
{
    public abstract class PrevNextLookupElementNavigator<T> : FocusBasedNavigatorBase<T>
        where T : class
    {
        private readonly Func<T, SheetViewModelElement> _elementGetter;
        private readonly Func<T, bool> _itemSelector;
        private readonly Func<IEnumerable<T>, IEnumerable<T>> _itemSorter;
        /// <summary>
        /// Maps each linked item to its neighbours: Item1 is the previous item and Item2 the next,
        /// with null at either end of the chain.
        /// </summary>
        private readonly Dictionary<T, Tuple<T, T>> _prevNextLookup = new Dictionary<T, Tuple<T, T>>();
        private T _first;
        private T _last;

        protected PrevNextLookupElementNavigator(IEnumerable<T> navigableItems,
            Func<T, SheetViewModelElement> elementGetter, Func<T, bool> itemSelector,
            Func<IEnumerable<T>, IEnumerable<T>> itemSorter) :
            base()
        {
            _elementGetter = elementGetter;
            _itemSorter = itemSorter;
            _itemSelector = itemSelector;

            CreateLookup(navigableItems);
        }

        private void CreateLookup(IEnumerable<T> navigableItems)
        {
            _prevNextLookup.Clear();
            //Grab a list of all items on the page and order them per the itemSorter
            var orderedElements = _itemSorter(navigableItems.Where(_itemSelector)).ToList();
            
            // When no item passes the selector, both ends stay null.
            _first = orderedElements.FirstOrDefault();
            _last = orderedElements.LastOrDefault();
            
            //Index them so we can easily find the prev and next
            var lookup = orderedElements.Select((value, index) => new {value, index})
                .ToDictionary(t => t.index, t => t.value);
            //Go through each element and add their prev and next to the lookup table
            foreach (var kvp in lookup)
            {
                var curr = kvp.Key;

                // TryGetValue leaves prev or next null when the index falls off either end, and
                // that null marks the chain's boundary.
                lookup.TryGetValue(curr - 1, out var prev);
                lookup.TryGetValue(curr + 1, out var next);

                _prevNextLookup.Add(kvp.Value, Tuple.Create(prev, next));
            }
        }

        protected override SheetViewModelElement SelectItemWhenActiveIsNull(FocusNavigationDirection direction)
        {
            switch (direction)
            {
                case FocusNavigationDirection.Next:
                case FocusNavigationDirection.First:
                    // With no active item, Next behaves like First and Previous like Last, so the
                    // first move lands on an end of the chain.
                    return _elementGetter(_first);

                case FocusNavigationDirection.Previous:
                case FocusNavigationDirection.Last:
                    return _elementGetter(_last);

                default:
                    throw new Exception("Unable to navigate to the Prev element without first knowing the activeItem");
            }
        }

        protected override SheetViewModelElement GetFirstItem(T activeItem)
        {
            // Falls back to the active item when no item passed the selector.
            return _elementGetter(_first ?? activeItem);
        }

        protected override SheetViewModelElement GetLastItem(T activeItem)
        {
            return _elementGetter(_last ?? activeItem);
        }

        protected override SheetViewModelElement GetNextItem(T activeItem)
        {
            return GetNextOrPrev(activeItem, FocusNavigationDirection.Next);
        }

        protected override SheetViewModelElement GetPreviousItem(T activeItem)
        {
            return GetNextOrPrev(activeItem, FocusNavigationDirection.Previous);
        }

        private SheetViewModelElement GetNextOrPrev(T activeItem, FocusNavigationDirection direction)
        {
            if (!_prevNextLookup.TryGetValue(activeItem, out var val))
                return _elementGetter(activeItem);

            if (direction == FocusNavigationDirection.Next)
                return val.Item2 == null ? _elementGetter(_last) : _elementGetter(val.Item2);
            
            return val.Item1 == null ? _elementGetter(_first) : _elementGetter(val.Item1);
        }
    }
}
