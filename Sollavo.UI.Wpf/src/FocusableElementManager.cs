/*
 * Attaches a PreviewKeyDown handler to any UIElement that is given a FocusableElement through the
 * attached property, and removes the handler when the value is cleared. On each key press the
 * handler reads the owner's current FocusableElement and checks that it can take focus. It then
 * moves focus there only when keyboard focus is null or on the owner itself. The ancestor checks
 * walk the visual tree and fall back to the logical tree.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;

namespace Sollavo.UI.Wpf
{
    /// <summary>
    /// Sends keyboard focus to a chosen element when a key is pressed in an element (usually a
    /// window) whose focus is on the element itself or nowhere, so the keys reach that element
    /// instead of being lost.
    /// </summary>
    public static class FocusableElementManager
    {
        public static readonly DependencyProperty KeyEventsFocusableElementProperty =
            DependencyProperty.RegisterAttached("KeyEventsFocusableElement", typeof(FocusableElement), typeof(FocusableElementManager),
                new PropertyMetadata(null, OnKeyEventsFocusableElementChanged));

        public static void SetKeyEventsFocusableElement(DependencyObject element, FocusableElement value)
        {
            element.SetValue(KeyEventsFocusableElementProperty, value);
        }

        public static FocusableElement GetKeyEventsFocusableElement(DependencyObject element)
        {
            return (FocusableElement)element.GetValue(KeyEventsFocusableElementProperty);
        }

        private static void OnKeyEventsFocusableElementChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var owner = d as UIElement;
            if (owner == null)
            {
                return;
            }

            // Removing the handler first keeps exactly one subscription when one value replaces
            // another; removing a handler that was never added does nothing.
            owner.PreviewKeyDown -= OnPreviewKeyDown;
            if (e.NewValue != null)
            {
                owner.PreviewKeyDown += OnPreviewKeyDown;
            }
        }

        /// <summary>
        /// The key is not marked handled, so after focus moves the press keeps routing as usual.
        /// </summary>
        private static void OnPreviewKeyDown(object sender, KeyEventArgs e)
        {
            var owner = sender as DependencyObject;
            var target = owner == null ? null : GetKeyEventsFocusableElement(owner);
            if (target == null || target.Focus == null || (target.IsLoaded != null && !target.IsLoaded()))
            {
                return;
            }

            var focused = Keyboard.FocusedElement as DependencyObject;
            // Focus on any other element means the user is already working somewhere, so the key
            // is left alone.
            if (focused != null && !ReferenceEquals(focused, owner))
            {
                return;
            }

            // Focus here is either null or the owner, so these type tests only ever look at the
            // owner and its ancestors.
            if (focused != null && (IsWithin(focused, target.ParentType)
                || (target.ExcludedTypes != null && target.ExcludedTypes.Any(t => IsWithin(focused, t)))))
            {
                return;
            }

            // The bool that Focus returns is not used; a failed attempt simply leaves focus where
            // it was.
            target.Focus();
        }

        private static bool IsWithin(DependencyObject element, Type type)
        {
            if (type == null)
            {
                return false;
            }

            for (var current = element; current != null; current = Parent(current))
            {
                if (type.IsInstanceOfType(current))
                {
                    return true;
                }
            }
            return false;
        }

        private static DependencyObject Parent(DependencyObject element)
        {
            if (element is Visual || element is System.Windows.Media.Media3D.Visual3D)
            {
                // When the visual tree ends, the walk continues through the logical parent.
                return VisualTreeHelper.GetParent(element) ?? LogicalTreeHelper.GetParent(element);
            }
            // Elements that are not visuals, such as content elements, have only a logical parent.
            return LogicalTreeHelper.GetParent(element);
        }
    }
}
