/*
 * Turns a custom user element into a WPF control whose content is bound two-way to the element's
 * Data through a converter. Create picks the builder from the element type. Both builders size the
 * control from the element's bounds, and when a maximum rectangle with positive width and height
 * is set and does not contain those bounds, GetAdjustedRect trims the width and height. The
 * graphic path writes the trimmed bounds back into the element at once. The text path sizes only
 * the control, on its first Loaded event and only when the element's height is zero.
 */
using Sollavo.Runtime.Controls.Design;
using Sollavo.Runtime.Presentation;
using Sollavo.Runtime.UI.ViewModel.Sheet.Elements;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;

namespace Sollavo.Infrastructure.UI
{
    /// <summary>
    /// Builds the canvas control for a custom user element: a read-only rich text box for
    /// Standard and String (a text field that Insert Text Field places) and a stretched image for
    /// Graphic. Returns null for a null element or any other
    /// type.
    /// </summary>
    static class DragCanvasUIElementFactory
    {
        public static FrameworkElement Create(ICustomUserElement element, IContainerStyleSelector styleSelector)
        {
            if (element == null)
            {
                return (null);
            }

            switch (element.Type)
            {
                case CellPresentationType.Standard:
                case CellPresentationType.String:
                    return (CreateStandardUiElement(element, styleSelector));
                case CellPresentationType.Graphic:
                    return (CreateGraphicUiElement(element, styleSelector));

            }

            return (null);
        }

        private static FrameworkElement CreateGraphicUiElement(ICustomUserElement element, IContainerStyleSelector styleSelector)
        {
            if (element == null)
            {
                return (null);
            }

            Binding binding = new Binding()
            {
                Source = element,
                Path = new PropertyPath("Data"),
                Converter = new ImageDataConverter(),
                Mode = BindingMode.TwoWay
            };
            Image image = new Image()
            {
                Stretch = Stretch.Fill
            };
            image.SetBinding(Image.SourceProperty, binding);

            // An element whose Data yields no image source gives null rather than an empty Image.
            if (image.Source == null)
            {
                return (null);
            }

            image.DataContext = element;
            Rect bounds = new Rect(element.X, element.Y, element.Width, element.Height);
            Rect maxRect = new Rect(element.MaxX, element.MaxY, element.MaxWidth, element.MaxHeight);
            // The element is clipped only when maxRect has a positive width and height and does
            // not already contain it.
            if ((maxRect.Width > 0.0) && ((maxRect.Height > 0.0) && !maxRect.Contains(bounds)))
            {
                bounds = GetAdjustedRect(bounds, maxRect);
            }

            // Creating the control changes the element itself: its X, Y, Width and Height now hold
            // the possibly trimmed bounds.
            element.X = bounds.X;
            element.Y = bounds.Y;
            element.Width = bounds.Width;
            element.Height = bounds.Height;

            return (image);
        }

        private static FrameworkElement CreateStandardUiElement(ICustomUserElement element, IContainerStyleSelector styleSelector)
        {
            if (element == null)
            {
                return (null);
            }

            Binding binding = new Binding()
            {
                Source = element,
                Path = new PropertyPath("Data"),
                Converter = new DocumentDataConverter(),
                Mode = BindingMode.TwoWay
            };

            BoundRichTextBox ctrl = new BoundRichTextBox
            {
                UseDefaultPagePadding = false,
                IsReadOnly = true
            };
            ctrl.DataContext = element;
            ctrl.SetBinding(BoundRichTextBox.DocumentProperty, binding);
            // The handler is declared before it is assigned so the lambda can unsubscribe itself,
            // which limits it to the first Loaded event.
            RoutedEventHandler onLoaded = null;
            onLoaded = delegate (Object s, RoutedEventArgs e)
            {
                // A zero height means the element is sized from its content: the text extent plus
                // 10 on each axis, times the element's scale. For example, an extent of 80 by 40
                // at scale 1.5 gives 135 by 75. The position is scaled too, so the clip test sees
                // scaled coordinates.
                if (element.Height == 0.0)
                {
                    double paddedHeight = ctrl.ExtentHeight + 10.0;
                    Rect bounds = new Rect((element.X * element.ScaleX), (element.Y * element.ScaleY), ((ctrl.ExtentWidth + 10.0) * element.ScaleX), (paddedHeight * element.ScaleY));
                    Rect maxRect = new Rect(element.MaxX, element.MaxY, element.MaxWidth, element.MaxHeight);
                    if ((maxRect.Width > 0.0) && ((maxRect.Height > 0.0) && !maxRect.Contains(bounds)))
                    {
                        bounds = GetAdjustedRect(bounds, maxRect);
                    }

                    ctrl.Height = bounds.Height;
                    ctrl.Width = bounds.Width;
                }

                ctrl.Loaded -= onLoaded;
            };
            ctrl.Loaded += onLoaded;

            if (styleSelector != null)
            {
                Style style = styleSelector.SelectStyle(element);
                if (style != null)
                {
                    ctrl.Style = style;
                }
            }

            return (ctrl);
        }

        /// <summary>
        /// Shrinks width and height so the right and bottom edges stop at maxRect.Width and
        /// maxRect.Height, keeping X and Y. maxRect's own X and Y play no part here. For example,
        /// rect (50, 20, 100, 30) with a maximum of 120 by 40 has right 150 and bottom 50, giving
        /// width 70 and height 20. A rect that starts beyond the limit would get a negative size,
        /// which Math.Max turns into 0.
        /// </summary>
        private static Rect GetAdjustedRect(Rect rect, Rect maxRect)
        {
            double x = rect.X;
            double y = rect.Y;
            double right = x + rect.Width;
            double bottom = y + rect.Height;
            double width = (right > maxRect.Width)
                          ? rect.Width - Math.Abs(right - maxRect.Width)
                          : rect.Width;
            double height = (bottom > maxRect.Height)
                           ? rect.Height - Math.Abs(bottom - maxRect.Height)
                           : rect.Height;

            return new Rect(x, y, Math.Max(0.0, width), Math.Max(0.0, height));
        }
    }
}
