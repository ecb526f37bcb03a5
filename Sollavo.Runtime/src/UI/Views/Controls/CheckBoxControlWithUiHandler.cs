/*
 * A canvas that draws its own check box mark. Each change to the IsChecked dependency property
 * invalidates the visual, and OnRender calls the replaceable CheckRenderer only while the box is
 * checked. The constructor registers the control with UiEventHandler as a check box and takes
 * keyboard focus once the control has loaded. TearDown removes that registration and clears
 * bindings, so call it before the control is discarded.
 */
namespace Sollavo.Runtime.UI.Views.Controls
{
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using System.Windows.Media;
    using ViewModel.Sheet.Interactivity;
    using Views.Interactivity;

    public class CheckBoxControlWithUiHandler<THandlerContext> 
        : Canvas
        where THandlerContext : class, ISupportUiEventHandler<THandlerContext>
    {
        /// <summary>
        /// The default is true, so a new control renders as checked until a binding or a caller
        /// sets the value.
        /// </summary>
        public static readonly DependencyProperty IsCheckedProperty = DependencyProperty.Register(
            "IsChecked",
            typeof (bool),
            typeof (CheckBoxControlWithUiHandler<THandlerContext>),
            new FrameworkPropertyMetadata(true, OnIsCheckedChanged));

        private Action<DrawingContext> _renderer;

        public CheckBoxControlWithUiHandler()
        {
            CheckRenderer = RenderDefaultCheck;

            UiEventHandler<THandlerContext>.WireUp(this, HostedControlType.CheckBox);

            Loaded += (s, e) => Keyboard.Focus(this);
        }

        public void TearDown()
        {
            UiEventHandler<THandlerContext>.TearDown(this, HostedControlType.CheckBox);
            this.ClearBindings();
        }

        public bool IsChecked
        {
            get { return ((bool) (GetValue(IsCheckedProperty))); }
            set { SetValue(IsCheckedProperty, value); }
        }

        private static void OnIsCheckedChanged(
            DependencyObject o,
            DependencyPropertyChangedEventArgs e)
        {
            if (o is CheckBoxControlWithUiHandler<THandlerContext> cb)
            {
                cb.OnIsCheckedChanged((bool)e.OldValue, (bool)e.NewValue);
            }
        }

        protected virtual void OnIsCheckedChanged(bool oldValue, bool newValue)
        {
            InvalidateVisual();
        }

        public Action<DrawingContext> CheckRenderer
        {
            get { return _renderer; }
            set
            {
                // Assigning null restores the default mark, so OnRender always has a renderer to
                // call.
                if (null == value)
                {
                    _renderer = RenderDefaultCheck;
                    return;
                }

                _renderer = value;
            }
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            base.OnRender(drawingContext);

            if (IsChecked)
            {
                CheckRenderer(drawingContext);
            }
        }

        private void RenderDefaultCheck(DrawingContext drawingContext)
        {
            var pen = new Pen(Brushes.Black, 2.0)
                      {
                          StartLineCap = PenLineCap.Round,
                          EndLineCap = PenLineCap.Round
                      };

            var height = ActualHeight;
            var width = ActualWidth;

            // The mark is inset by 6 from the smaller side and then centred. For a 20 by 30
            // control, size is 14, x is 3 and y is 8.
            var size = Math.Min(height, width) - 6;

            var x = (width - size) / 2.0;
            var y = (height - size) / 2.0;

            var p1 = new Point(x, y);
            var p2 = new Point(x, y + size);
            var p3 = new Point(x + size, y);
            var p4 = new Point(x + size, y + size);

            // The two diagonals of the centred square form an X, from top-left to bottom-right and
            // from bottom-left to top-right.
            drawingContext.DrawLine(pen, p1, p4);
            drawingContext.DrawLine(pen, p2, p3);
        }
    }
}
