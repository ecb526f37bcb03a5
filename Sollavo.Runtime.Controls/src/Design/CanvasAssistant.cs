/*
 * Mirrors a bound collection of elements into a WPF Canvas's Children. Setting the attached
 * BoundChildren property on a Canvas calls OnBoundChildrenChanged, which unhooks the previous
 * collection, removes that collection's elements from the canvas, adds every element of the new
 * collection, and subscribes ObjectsCollectionChanged so later additions and removals are copied
 * to the canvas. The canvas and the collection are held in static fields, so only one canvas and
 * one collection are tracked at a time across the whole process, and binding a second canvas
 * replaces the first.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Windows;
using System.Windows.Controls;

namespace Sollavo.Runtime.Controls.Design
{
    public static class CanvasAssistant
    {
        /// <summary>
        /// The property is typed object, but the change callback casts the new value to
        /// ObservableCollection&lt;FrameworkElement&gt;.
        /// </summary>
        public static readonly DependencyProperty BoundChildrenProperty =
            DependencyProperty.RegisterAttached("BoundChildren", typeof(object), typeof(CanvasAssistant),
                                                new FrameworkPropertyMetadata(null, OnBoundChildrenChanged));

        /// <summary>
        /// This has no change callback, so setting it does not rebind the canvas.
        /// </summary>
        public static readonly DependencyProperty ItemTemplateSelectorProperty =
            DependencyProperty.RegisterAttached("ItemTemplateSelector", typeof(DataTemplateSelector), typeof(CanvasAssistant),
                                                new FrameworkPropertyMetadata(null));

        /// <summary>
        /// Shared by every canvas that uses this property, because the class is static.
        /// </summary>
        private static Canvas _currentCanvas;
        private static ObservableCollection<FrameworkElement> _currentObjectCollection;

        public static void SetBoundChildren(DependencyObject dependencyObject, ObservableCollection<FrameworkElement> value)
        {
            dependencyObject.SetValue(BoundChildrenProperty, value);
        }
        /// <summary>
        /// The old collection is unsubscribed before any other check, so even a null or non-Canvas
        /// target stops it from driving the canvas.
        /// </summary>
        private static void OnBoundChildrenChanged(DependencyObject dependencyObject,
            DependencyPropertyChangedEventArgs e)
        {
            if (_currentObjectCollection != null)
            {
                _currentObjectCollection.CollectionChanged -= ObjectsCollectionChanged;
            }
            if (dependencyObject == null)
            {
                return;
            }

            // Runs before the canvas field is replaced, so the old elements are removed from the
            // canvas they were added to.
            RemoveCurrentObjectCollection();

            var newCanvas = dependencyObject as Canvas;
            if (newCanvas == null)
            {
                return;
            }
            _currentCanvas = newCanvas;
            // Any value that is not an ObservableCollection<FrameworkElement> throws
            // InvalidCastException here, after the canvas field has already been updated.
            _currentObjectCollection = (ObservableCollection<FrameworkElement>)e.NewValue;
            if (_currentObjectCollection == null)
            {
                return;
            }
            _currentObjectCollection.CollectionChanged += ObjectsCollectionChanged;
            // Elements already in the collection are added in collection order, so the canvas
            // starts out matching the collection.
            foreach (FrameworkElement item in _currentObjectCollection)
            {
                _currentCanvas.Children.Add(item);
            }
        }

        private static void RemoveCurrentObjectCollection()
        {
            if (_currentObjectCollection == null)
            {
                return;
            }
            foreach (FrameworkElement item in _currentObjectCollection)
            {
                _currentCanvas.Children.Remove(item);
            }
        }
        /// <summary>
        /// Only Add and Remove are copied to the canvas; Replace, Move and Reset notifications
        /// change nothing.
        /// </summary>
        private static void ObjectsCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (_currentCanvas == null)
            {
                return;
            }
            if (e.Action == NotifyCollectionChangedAction.Add)
            {
                foreach (FrameworkElement item in e.NewItems)
                {
                    _currentCanvas.Children.Add(item);
                }
            }
            if (e.Action == NotifyCollectionChangedAction.Remove)
            {
                foreach (FrameworkElement item in e.OldItems)
                {
                    _currentCanvas.Children.Remove(item);
                }
            }
        }

        /// <summary>
        /// The canvas field is cleared first, so the notifications raised by Clear reach
        /// ObjectsCollectionChanged after it has lost its canvas and return early.
        /// </summary>
        public static void Detach()
        {
            _currentCanvas = null;
            if (_currentObjectCollection != null)
            {
                _currentObjectCollection.Clear();
            }
        }
    }
}
