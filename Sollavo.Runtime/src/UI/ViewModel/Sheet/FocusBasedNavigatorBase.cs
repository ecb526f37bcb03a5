/*
 * Picks the sheet element that focus should move to by sending each navigation direction to its
 * own overridable hook. NavigateToElement takes the direction as its single extra argument, casts
 * the current element to T and hands both to SelectItemForNavigation. A current element that is
 * null or not a T goes to SelectItemWhenActiveIsNull instead of a direction hook. Every direction
 * hook here throws NotSupportedException, so a subclass supports exactly the directions it
 * overrides.
 */
using System;
using System.Windows.Input;
using Sollavo.Runtime.UI.ViewModel.Sheet;
using Sollavo.Runtime.UI.ViewModel.Sheet.Elements;

namespace Sollavo.Runtime.UI.ViewModel.Sheet
{
    public abstract class FocusBasedNavigatorBase<T> : IElementNavigator where T : class
    {
        /// <summary>
        /// This is called by SelectItemForNavigation to compute the default target item when the currently active item is null.
        /// </summary>
        protected virtual SheetViewModelElement SelectItemWhenActiveIsNull(FocusNavigationDirection direction)
        {
            // The base has no fallback for any direction, so a navigator that can start with no
            // active item must override this.
            throw new NotSupportedException("Unsupported navigation direction");
        }

        /// <summary>
        /// This is called by SelectItemForNavigation to compute the default target item depending on the currently active item.
        /// </summary>
        /// <param name="activeItem">The currently active element.</param>
        protected virtual SheetViewModelElement GetDefaultItemForActiveItem(T activeItem)
        {
            // Reached only for directions outside the eight handled in SelectItemForNavigation;
            // null here means there is no target.
            return null;
        }

        protected virtual SheetViewModelElement GetFirstItem(T activeItem)
        {
            throw new NotSupportedException("Unsupported navigation direction");
        }

        protected virtual SheetViewModelElement GetLastItem(T activeItem)
        {
            throw new NotSupportedException("Unsupported navigation direction");
        }

        protected virtual SheetViewModelElement GetNextItem(T activeItem)
        {
            throw new NotSupportedException("Unsupported navigation direction");
        }

        protected virtual SheetViewModelElement GetPreviousItem(T activeItem)
        {
            throw new NotSupportedException("Unsupported navigation direction");
        }

        protected virtual SheetViewModelElement GetUpItem(T activeItem)
        {
            throw new NotSupportedException("Unsupported navigation direction");
        }

        protected virtual SheetViewModelElement GetDownItem(T activeItem)
        {
            throw new NotSupportedException("Unsupported navigation direction");
        }

        protected virtual SheetViewModelElement GetRightItem(T activeItem)
        {
            throw new NotSupportedException("Unsupported navigation direction");
        }

        protected virtual SheetViewModelElement GetLeftItem(T activeItem)
        {
            throw new NotSupportedException("Unsupported navigation direction");
        }

        protected virtual SheetViewModelElement SelectItemForNavigation(T activeItem, FocusNavigationDirection direction)
        {
            // Example: Down with a non-null active item calls GetDownItem; Down with a null active
            // item calls SelectItemWhenActiveIsNull(Down), and no direction hook runs.
            if (null == activeItem)
            {
                return SelectItemWhenActiveIsNull(direction);
            }

            switch (direction)
            {
                case FocusNavigationDirection.First:
                    return GetFirstItem(activeItem);

                case FocusNavigationDirection.Last:
                    return GetLastItem(activeItem);

                case FocusNavigationDirection.Next:
                    return GetNextItem(activeItem);

                case FocusNavigationDirection.Previous:
                    return GetPreviousItem(activeItem);

                case FocusNavigationDirection.Left:
                    return GetLeftItem(activeItem);

                case FocusNavigationDirection.Right:
                    return GetRightItem(activeItem);

                case FocusNavigationDirection.Up:
                    return GetUpItem(activeItem);

                case FocusNavigationDirection.Down:
                    return GetDownItem(activeItem);

                default:
                    return GetDefaultItemForActiveItem(activeItem);
            }
        }

        public SheetViewModelElement NavigateToElement(SheetViewModelElement currentElement, params object[] args)
        {
            // args must hold exactly one value; the unboxing cast below throws
            // InvalidCastException unless it is a boxed FocusNavigationDirection or its underlying
            // int.
            if (args.Length != 1)
            {
                throw new Exception("Invalid number of additional parameters passed to the TabNavigator.");
            }

            // The as cast turns an element of another type into null, so it takes the same path as
            // having no active element.
            return SelectItemForNavigation(currentElement as T, (FocusNavigationDirection)args[0]);
        }
    }
}
