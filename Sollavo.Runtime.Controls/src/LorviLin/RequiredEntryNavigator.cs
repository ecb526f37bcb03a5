/*
 * Moves focus between required cells in tab order, wrapping around at either end. The constructor
 * builds a list sorted by TabOrder that keeps only items with a positive TabOrder.
 * NavigateToElement reads the direction from its arguments and passes it to
 * SelectItemForNavigation. That method answers First and Last itself and hands Next and Previous
 * to GetNextOrPrev. GetNextOrPrev calls back into SelectItemForNavigation with First or Last when
 * the search finds nothing further along.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using Sollavo.Runtime.UI.ViewModel.Sheet;
using Sollavo.Runtime.UI.ViewModel.Sheet.Elements;

namespace Sollavo.Runtime.Controls.LorviLin
{
    /// <summary>
    /// Determines how we navigate between the required elements.
    /// </summary>
    public class RequiredEntryNavigator : IElementNavigator
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        public RequiredEntryNavigator(IEnumerable<ISupportsTabNavigation> items)
        {
            // Only items with a positive TabOrder take part, sorted ascending; the cast throws if
            // any such item's Element is not a LorviLinCellElement.
            _items = items.Where(target => target.TabOrder > 0)
                          .OrderBy(target => target.TabOrder)
                          .Select(target => target.Element)
                          .Cast<LorviLinCellElement>()
                          .ToList();
        }

        /// <summary>
        /// Selects the item based on the given direction
        /// </summary>
        /// <param name="activeItem">The active item.</param>
        /// <param name="direction">The direction of navigation.</param>
        /// <returns></returns>
        SheetViewModelElement SelectItemForNavigation(ISupportsTabNavigation activeItem, FocusNavigationDirection direction)
        {
            // First and Last take the earliest or latest required item in the sorted list, or stay
            // on the active element if none is required. The four arrow directions throw
            // NotSupportedException, and any other value returns the active element unchanged.
            switch (direction)
            {
                case FocusNavigationDirection.First:
                    return _items.FirstOrDefault(e => e.IsRequired) ?? activeItem.Element;
                case FocusNavigationDirection.Last:
                    return _items.LastOrDefault(e => e.IsRequired) ?? activeItem.Element;
                case FocusNavigationDirection.Next:
                case FocusNavigationDirection.Previous:
                    return GetNextOrPrev(activeItem, direction);
                case FocusNavigationDirection.Left:
                case FocusNavigationDirection.Right:
                case FocusNavigationDirection.Up:
                case FocusNavigationDirection.Down:
                    throw new NotSupportedException("Unsupported Navigation Direction.");
            }
            return activeItem.Element;
        }

        SheetViewModelElement GetNextOrPrev(ISupportsTabNavigation activeItem,
            FocusNavigationDirection direction)
        {
            var currentTab = activeItem.TabOrder;
            switch (direction)
            {
                case FocusNavigationDirection.Next:
                    {
                        // With tab orders 1, 3 and 5, of which 3 and 5 are required, and the
                        // active cell at 3, SkipWhile drops 1 and 3 and the result is 5. If
                        // nothing required follows, the result falls back to the active element,
                        // and the reference check below then wraps to the first required item.
                        var next = _items.SkipWhile(e => e.TabOrder <= currentTab).FirstOrDefault(e => e.IsRequired) ??
                                   activeItem.Element;
                        if (next == activeItem.Element)
                        {
                            next = SelectItemForNavigation(activeItem, FocusNavigationDirection.First);
                        }
                        return next;
                    }
                    
                case FocusNavigationDirection.Previous:
                    {
                        // TakeWhile keeps only the prefix of the sorted list below the current
                        // TabOrder, and Reverse makes the search start from the nearest one. With
                        // the active cell at 5, that gives 3 then 1, so 3 is chosen. If nothing is
                        // found, the search wraps to the last required item.
                        var prev = _items.TakeWhile(e => e.TabOrder < currentTab).Reverse().FirstOrDefault(e => e.IsRequired) ??
                                   activeItem.Element;
                        if (prev == activeItem.Element)
                        {
                            prev = SelectItemForNavigation(activeItem, FocusNavigationDirection.Last);
                        }
                        return prev;
                    }
            }
            return activeItem.Element;
        }

       

        /// <summary>
        /// Navigates to an element
        /// </summary>
        /// <param name="currentElement">The element that we are starting navigation from/current.</param>
        /// <param name="args">Additional parameters for the naviation.</param>
        /// <returns></returns>
        public SheetViewModelElement NavigateToElement(SheetViewModelElement currentElement, params object[] args)
        {
            // args[0] must hold a FocusNavigationDirection. If currentElement does not implement
            // ISupportsTabNavigation, the as cast passes null on.
            var direction = (FocusNavigationDirection)args[0];
            return SelectItemForNavigation(currentElement as ISupportsTabNavigation, direction);
        }

        readonly IList<LorviLinCellElement> _items;
    }
}
