/*
 * Extends the WPF RichTextBox with a bindable BoundDocument and optional auto-scrolling while
 * selecting or dragging. A change to BoundDocument runs DocumentChanged, which moves the
 * FlowDocument into the control's own Document, applies page padding and raises OnDocumentChanged.
 * Mouse-move and drag-over previews pass the pointer position on. GetMouseBoundariesLocation
 * places the pointer, and one line is scrolled up or down when it is outside the allowed zone.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;

namespace Sollavo.Infrastructure.UI
{
    public class BoundRichTextBox : RichTextBox
    {
        /// <summary>
        /// Where the pointer's Y lies against the no-scroll zone; Lower leads to LineUp, Higher to
        /// LineDown.
        /// </summary>
        private enum MouseBoundariesLocation
        {
            Inside,
            Lower, //On top of the boundaries
            Higher //Beneath the boundaries
        }

        /// <summary>
        /// Selection uses the control's own top and bottom edges as limits; Drag moves them inward
        /// by DragBoundariesDelta.
        /// </summary>
        private enum ScrollSource
        {
            Selection,
            Drag
        }

        public event EventHandler<EventArgs> OnDocumentChanged;

        /// <summary>
        /// Registered under the name BoundDocument and two-way by default; WPF calls
        /// DocumentChanged whenever the value changes.
        /// </summary>
        public static readonly DependencyProperty DocumentProperty = DependencyProperty.Register("BoundDocument", typeof(FlowDocument), typeof(BoundRichTextBox), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, DocumentChanged));

        public static readonly DependencyProperty SmoothScrollingProperty = DependencyProperty.Register("SmoothScrolling", typeof(bool), typeof(BoundRichTextBox), new FrameworkPropertyMetadata(true, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        /// <summary>
        /// Height of the band inside each edge where a drag-over starts scrolling.
        /// </summary>
        private const int DragBoundariesDelta = 40;
        
        public BoundRichTextBox()
        {
            UseDefaultPagePadding = true;
        }

        public FlowDocument BoundDocument
        {
            get { return GetValue(DocumentProperty) as FlowDocument; }
            set { SetValue(DocumentProperty, value); }
        }

        /// <summary>
        /// Should the rich text box handle smooth scrolling on mouse selection/drag
        /// </summary>
        public bool SmoothScrolling
        {
            get { return (bool)GetValue(SmoothScrollingProperty); }
            set { SetValue(SmoothScrollingProperty, value); }
        }
        /// <summary>
        /// When a new document is set, set document page padding
        /// </summary>
        public bool UseDefaultPagePadding { get; set; }

        protected override void OnPreviewMouseMove(MouseEventArgs e)
        {
            if (!SmoothScrolling)
            {
                return;
            }
            base.OnPreviewMouseMove(e);
            // Only a left-button drag, that is a mouse selection, can scroll; plain moves are left
            // unhandled.
            if (e.LeftButton != MouseButtonState.Pressed)
            {
                return;
            }
            var handled = false;
            SmoothScrollByMouseLocation(ScrollSource.Selection, e.GetPosition(this), ref handled);
            // The event is marked handled only when a line scroll took place.
            e.Handled = handled;
        }

        protected override void OnPreviewDragOver(DragEventArgs e)
        {
            if (!SmoothScrolling)
            {
                return;
            }
            base.OnDragOver(e);
            var handled = false;
            SmoothScrollByMouseLocation(ScrollSource.Drag, e.GetPosition(this), ref handled);
            e.Handled = handled;
        }

        private static void DocumentChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            var boundRichTextBox = (BoundRichTextBox)obj;

            // A null value becomes an empty document, so Document is never set to null here.
            var newDocument = e.NewValue as FlowDocument ?? new FlowDocument();

            // A FlowDocument can belong to only one RichTextBox, so the box still holding it is
            // given an empty document first; otherwise the assignment below would fail.
            if (newDocument.Parent is BoundRichTextBox oldParent)
            {
                oldParent.Document = new FlowDocument();
            }

            boundRichTextBox.Document = newDocument;

            if (boundRichTextBox.UseDefaultPagePadding)
            {
                // Applied after the assignment on every change, so this padding overrides whatever
                // the bound document carried.
                boundRichTextBox.Document.PagePadding = new Thickness(47.25);
            }

            boundRichTextBox.OnDocumentChanged.RaiseEvent(boundRichTextBox, new EventArgs());
        }

        /// <summary>
        /// Smooth scrolling of our rich text box handling the 2 cases described in the enum <see cref="ScrollSource"/>
        /// </summary>
        private void SmoothScrollByMouseLocation(ScrollSource scrollSource, Point mouseLocation,
            ref bool shouldHandle)
        {
            MouseBoundariesLocation boundariesLocation = GetMouseBoundariesLocation(scrollSource, mouseLocation);
            if (boundariesLocation == MouseBoundariesLocation.Inside)
            {
                return;
            }
            shouldHandle = true;
            if (boundariesLocation == MouseBoundariesLocation.Lower)
            {
                // One line per event, so scrolling continues only while moves or drag-overs keep
                // arriving outside the zone.
                LineUp();
            }
            else
            {
                LineDown();
            }
        }

        /// <summary>
        /// Returns the boundaries of the mouse location according to one of the 2 cases described by the enum <see cref="ScrollSource"/>
        /// </summary>
        private MouseBoundariesLocation GetMouseBoundariesLocation(ScrollSource scrollSource,
            Point mouseLocation)
        {
            switch (scrollSource)
            {
                case ScrollSource.Selection:
                    {
                        // Coordinates are relative to this control, so a selection scrolls only
                        // once the pointer leaves it, above Y 0 or below its rendered height.
                        if (mouseLocation.Y < 0)
                        {
                            return MouseBoundariesLocation.Lower;
                        }
                        if (mouseLocation.Y > RenderSize.Height)
                        {
                            return MouseBoundariesLocation.Higher;
                        }
                        break;
                    }
                case ScrollSource.Drag:
                    {
                        // Example with height 300: Y 30 is under 40 and scrolls up, Y 270 exceeds
                        // 260 and scrolls down, Y 150 stays Inside.
                        if (mouseLocation.Y < DragBoundariesDelta)
                        {
                            return MouseBoundariesLocation.Lower;
                        }
                        if (mouseLocation.Y > RenderSize.Height - DragBoundariesDelta)
                        {
                            return MouseBoundariesLocation.Higher;
                        }
                        break;
                    }
            }
            return MouseBoundariesLocation.Inside;
        }
    }
}
