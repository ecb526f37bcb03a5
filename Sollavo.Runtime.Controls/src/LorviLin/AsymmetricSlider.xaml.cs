/*
 * A horizontal slider whose track is split at Middle: the left half of the usable width maps
 * Minimum..Middle linearly and the right half maps Middle..Maximum, so each side can have its own
 * scale and step sizes. The slide's position is kept as the left margin of PART_Slide in pixels.
 * Changes to Minimum, Middle, Maximum or Value run change callbacks that clamp the value into
 * range and recompute the margin from Value. Mouse input works the other way round: it sets the
 * margin and derives Value from it, which then realigns the margin through the Value callback.
 * Size and visibility changes also realign the slide, because the margin depends on ActualWidth.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Sollavo.Runtime.Controls.LorviLin
{
    /// <summary>
    /// Interaction logic for AsymmetricSlider.xaml
    /// </summary>
    public partial class AsymmetricSlider : UserControl
    {
        /// <summary>
        /// Lower end of the range, default 0. Its callback pulls a Minimum above Maximum back down
        /// to Maximum, and raises Value to the new Minimum if Value is below it.
        /// </summary>
        public static readonly DependencyProperty MinimumProperty =
            DependencyProperty.Register("Minimum", typeof(double), typeof(AsymmetricSlider),
            new UIPropertyMetadata(0.0, OnMinimumPropertyChanged));

        /// <summary>
        /// The change callback clamps Middle to the range and realigns the slide when set.
        /// </summary>
        public static readonly DependencyProperty MiddleProperty =
            DependencyProperty.Register("Middle", typeof(double), typeof(AsymmetricSlider),
            new UIPropertyMetadata(50.0, OnMiddlePropertyChanged));

        /// <summary>
        /// Upper end of the range, default 100. Its callback mirrors Minimum's: it pulls Maximum up
        /// to Minimum when it is smaller, and lowers Value to fit.
        /// </summary>
        public static readonly DependencyProperty MaximumProperty =
            DependencyProperty.Register("Maximum", typeof(double), typeof(AsymmetricSlider),
            new UIPropertyMetadata(100.0, OnMaximumPropertyChanged));

        /// <summary>
        /// Current value, default 50, the same as Middle, so a fresh slider sits at the split
        /// point. Its callback clamps Value into Minimum..Maximum and moves the slide.
        /// </summary>
        public static readonly DependencyProperty ValueProperty =
            DependencyProperty.Register("Value", typeof(double), typeof(AsymmetricSlider),
            new UIPropertyMetadata(50.0, OnValuePropertyChanged));

        public static readonly DependencyProperty MiddleNotchVisibilityProperty =
            DependencyProperty.Register("MiddleNotchVisibility", typeof(Visibility), typeof(AsymmetricSlider),
            new UIPropertyMetadata(Visibility.Visible));

        /// <summary>
        /// Step sizes for the left and right of Middle, default 1. SmallChange picks one of them by
        /// side, and the callbacks replace negative values with zero.
        /// </summary>
        public static readonly DependencyProperty LeftSmallChangeProperty =
            DependencyProperty.Register("LeftSmallChange", typeof(double), typeof(AsymmetricSlider),
            new UIPropertyMetadata(1.0, OnLeftSmallChangePropertyChanged));

        public static readonly DependencyProperty RightSmallChangeProperty =
            DependencyProperty.Register("RightSmallChange", typeof(double), typeof(AsymmetricSlider),
            new UIPropertyMetadata(1.0, OnRightSmallChangePropertyChanged));

        /// <summary>
        /// Large steps, default 10. LargeChange picks between them by the same side rule, and the
        /// callbacks apply the same zero floor.
        /// </summary>
        public static readonly DependencyProperty LeftLargeChangeProperty =
            DependencyProperty.Register("LeftLargeChange", typeof(double), typeof(AsymmetricSlider),
            new UIPropertyMetadata(10.0, OnLeftLargeChangePropertyChanged));

        public static readonly DependencyProperty RightLargeChangeProperty =
            DependencyProperty.Register("RightLargeChange", typeof(double), typeof(AsymmetricSlider),
            new UIPropertyMetadata(10.0, OnRightLargeChangePropertyChanged));

        /// <summary>
        /// Set by a left press on the slide and cleared on button release or when the mouse leaves
        /// the slide. Mouse moves drag only while it is set.
        /// </summary>
        private bool _sliding;
        /// <summary>
        /// Horizontal offset of the press inside the slide. A drag subtracts it so that the grabbed
        /// point of the slide stays under the cursor.
        /// </summary>
        private double _mouseDownXPosition;

        public AsymmetricSlider()
        {
            InitializeComponent();

#pragma warning disable S2094, S4586
            // The margin is in pixels and depends on ActualWidth, so a resize must recompute it
            // from Value. Alignment is skipped while the control is hidden, so becoming visible
            // must catch up.
            SizeChanged += (s, e) => AlignSlidePositionWithValue();
            IsVisibleChanged += (s, e) => AlignSlidePositionWithValue();
#pragma warning restore S2094, S4586
        }

        /// <summary>
        /// These events are raised only by the CLR setters below, after SetValue. A change made
        /// through SetValue or a binding does not raise them, and assigning the current value
        /// raises nothing.
        /// </summary>
        public event RoutedPropertyChangedEventHandler<double>? ValueChanged;

        public event RoutedPropertyChangedEventHandler<double>? MinimumChanged;

        public event RoutedPropertyChangedEventHandler<double>? MiddleChanged;

        public event RoutedPropertyChangedEventHandler<double>? MaximumChanged;

        /// <summary>
        /// Reads and writes the notch element's own Visibility, not MiddleNotchVisibilityProperty.
        /// </summary>
        public Visibility MiddleNotchVisibility
        {
            get { return PART_MiddleNotch.Visibility; }
            set
            {
                PART_MiddleNotch.Visibility = value;
            }
        }

        public double Minimum
        {
            get { return (double)GetValue(MinimumProperty); }
            set
            {
                var oldValue = Minimum;
                if (oldValue != value)
                {
                    SetValue(MinimumProperty, value);
                    RaisePropertyChanged(MinimumChanged, oldValue, value);
                }
            }
        }

        public double Middle
        {
            get { return (double)GetValue(MiddleProperty); }
            set
            {
                var oldValue = Middle;
                if (oldValue != value)
                {
                    SetValue(MiddleProperty, value);
                    RaisePropertyChanged(MiddleChanged, oldValue, value);
                }
            }
        }

        public double Maximum
        {
            get { return (double)GetValue(MaximumProperty); }
            set
            {
                var oldValue = Maximum;
                if (oldValue != value)
                {
                    SetValue(MaximumProperty, value);
                    RaisePropertyChanged(MaximumChanged, oldValue, value);
                }
            }
        }

        public double Value
        {
            get { return (double)GetValue(ValueProperty); }
            set
            {
                var oldValue = Value;
                if (oldValue != value)
                {
                    SetValue(ValueProperty, value);
                    RaisePropertyChanged(ValueChanged, oldValue, value);
                }
            }
        }

        public double LeftSmallChange
        {
            get { return (double)GetValue(LeftSmallChangeProperty); }
            set
            {
                if (LeftSmallChange != value)
                {
                    SetValue(LeftSmallChangeProperty, value);
                }
            }
        }

        public double RightSmallChange
        {
            get { return (double)GetValue(RightSmallChangeProperty); }
            set
            {
                if (RightSmallChange != value)
                {
                    SetValue(RightSmallChangeProperty, value);
                }
            }
        }

        /// <summary>
        /// A Value below Middle uses LeftSmallChange; a Value equal to or above Middle uses
        /// RightSmallChange. With Middle 50, LeftSmallChange 1 and RightSmallChange 5, a Left key
        /// at Value 50 steps by 5 to 45, and the next press steps by 1 to 44.
        /// </summary>
        public double SmallChange
        {
            get
            {
                if (Value < Middle)
                {
                    return LeftSmallChange;
                }
                else
                {
                    return RightSmallChange;
                }
            }
        }

        public double LeftLargeChange
        {
            get { return (double)GetValue(LeftLargeChangeProperty); }
            set
            {
                if (LeftLargeChange != value)
                {
                    SetValue(LeftLargeChangeProperty, value);
                }
            }
        }

        public double RightLargeChange
        {
            get { return (double)GetValue(RightLargeChangeProperty); }
            set
            {
                if (RightLargeChange != value)
                {
                    SetValue(RightLargeChangeProperty, value);
                }
            }
        }

        /// <summary>
        /// Picks LeftLargeChange or RightLargeChange by the same rule as SmallChange, so a Value
        /// equal to Middle counts as the right side.
        /// </summary>
        public double LargeChange
        {
            get
            {
                if (Value < Middle)
                {
                    return LeftLargeChange;
                }
                else
                {
                    return RightLargeChange;
                }
            }
        }

        /// <summary>
        /// The fraction of the usable width covered by the left margin: 0 with the slide at the
        /// left edge, 1 with the slide touching the right edge.
        /// </summary>
        public double SliderPercent
        {
            get
            {
                return PART_Slide.Margin.Left /
                        InternalUsableWidth;
            }
        }

        /// <summary>
        /// Control width less the slide width, which is the largest left margin that keeps the
        /// slide inside the control.
        /// </summary>
        private double InternalUsableWidth
        {
            get
            {
                return ActualWidth -
                        PART_Slide.ActualWidth;
            }
        }

        /// <summary>
        /// Invokes the handler directly with this control as sender. Despite the routed argument
        /// type, the event does not travel the element tree.
        /// </summary>
        private void RaisePropertyChanged(RoutedPropertyChangedEventHandler<double>? handler, double oldValue, double newValue)
        {
            handler?.Invoke(this, new RoutedPropertyChangedEventArgs<double>(oldValue, newValue));
        }

        private static void OnMinimumPropertyChanged(DependencyObject o, DependencyPropertyChangedEventArgs e)
        {
            var me = o as AsymmetricSlider;
            var newValue = (double)e.NewValue;
            // Check that Minimum isn't bigger than Maximum.
            if (newValue > me!.Maximum)
            {
                // Assigning through the property re-enters this callback with Maximum as the new
                // value. That value passes the check, so the recursion stops after one level.
                me.Minimum = me.Maximum;
            }
            if (me.Value < me.Minimum)
            {
                // Raising Value runs its own callback, which realigns the slide before this
                // callback realigns it again below.
                me.Value = me.Minimum;
            }
            me.AlignSlidePositionWithValue();
        }

        private static void OnMiddlePropertyChanged(DependencyObject o, DependencyPropertyChangedEventArgs e)
        {
            var me = o as AsymmetricSlider;
            var newValue = (double)e.NewValue;
            // Check that Middle isn't bigger than Maximum.
            if (newValue > me!.Maximum)
            {
                me.Middle = me.Maximum;
            }
            // Check that Middle isn't smaller than Minimum.
            if (newValue < me.Minimum)
            {
                me.Middle = me.Minimum;
            }
            me.AlignSlidePositionWithValue();
        }

        private static void OnMaximumPropertyChanged(DependencyObject o, DependencyPropertyChangedEventArgs e)
        {
            var me = o as AsymmetricSlider;
            var newValue = (double)e.NewValue;
            // Check that Maximum isn't smaller than Minimum.
            if (newValue < me!.Minimum)
            {
                me.Maximum = me.Minimum;
            }
            if (me.Value > me.Maximum)
            {
                me.Value = me.Maximum;
            }
            me.AlignSlidePositionWithValue();
        }

        private static void OnValuePropertyChanged(DependencyObject o, DependencyPropertyChangedEventArgs e)
        {
            var me = o as AsymmetricSlider;
            var newValue = (double)e.NewValue;
            // If Value is bigger than Maximum, set it to the Maximum.
            if (newValue > me!.Maximum)
            {
                // The nested assignment runs this callback again. That pass realigns the slide
                // and, through the Value setter, raises ValueChanged for the clamped value.
                me.Value = me.Maximum;
            }
            // Conversely with the minimum.
            if (newValue < me.Minimum)
            {
                me.Value = me.Minimum;
            }
            me.AlignSlidePositionWithValue();
        }

        private static void OnLeftSmallChangePropertyChanged(DependencyObject o, DependencyPropertyChangedEventArgs e)
        {
            var me = o as AsymmetricSlider;
            var newValue = (double)e.NewValue;
            // If SmallChange is smaller than zero, set it to zero.
            if (newValue < 0)
            {
                // Assigning through the property re-enters this callback with 0, which passes the
                // check. The other three step callbacks work the same way.
                me!.LeftSmallChange = 0;
            }
        }

        private static void OnRightSmallChangePropertyChanged(DependencyObject o, DependencyPropertyChangedEventArgs e)
        {
            var me = o as AsymmetricSlider;
            var newValue = (double)e.NewValue;
            // If SmallChange is smaller than zero, set it to zero.
            if (newValue < 0)
            {
                me!.RightSmallChange = 0;
            }
        }

        private static void OnLeftLargeChangePropertyChanged(DependencyObject o, DependencyPropertyChangedEventArgs e)
        {
            var me = o as AsymmetricSlider;
            var newValue = (double)e.NewValue;
            // If LargeChange is smaller than zero, set it to zero.
            if (newValue < 0)
            {
                me!.LeftLargeChange = 0;
            }
        }

        private static void OnRightLargeChangePropertyChanged(DependencyObject o, DependencyPropertyChangedEventArgs e)
        {
            var me = o as AsymmetricSlider;
            var newValue = (double)e.NewValue;
            // If LargeChange is smaller than zero, set it to zero.
            if (newValue < 0)
            {
                me!.RightLargeChange = 0;
            }
        }

        private void Slide_PreviewMouseLeftButtonDown(object sender,
                                                        MouseButtonEventArgs e)
        {
            // Records where inside the slide the press landed, in the slide's own coordinates.
            _sliding = true;
            _mouseDownXPosition =
                e.GetPosition(PART_Slide).X;
        }

        private void Slide_PreviewMouseMove(object sender,
                                            MouseEventArgs e)
        {
            if (_sliding == false) { return; }
            // The new left margin is the cursor x in control coordinates less the grip offset. For
            // a slide grabbed 4 pixels in with the cursor at 104, the margin becomes 100.
            var margin = e.GetPosition(this).X -
                        _mouseDownXPosition;
            SetSlidePosition(margin);
        }

        private void SetSlidePosition(double setMargin)
        {
            // Clamps the margin to 0..InternalUsableWidth so the slide never leaves the control,
            // then derives Value from the clamped margin.
            if (setMargin < 0) { setMargin = 0; }
            var maxLeftMarginValue = ActualWidth -
                                    PART_Slide.ActualWidth;
            if (setMargin > maxLeftMarginValue)
            {
                setMargin = maxLeftMarginValue;
            }
            PART_Slide.Margin = new Thickness(setMargin, 0, 0, 0);
            // Setting Value runs OnValuePropertyChanged, which recomputes the margin from Value,
            // so the final margin comes from the value mapping.
            AlignValueWithSlidePosition();
        }

        private void Slide_MouseLeave(object sender,
                                                MouseEventArgs e)
        {
            // Leaving the slide ends the drag, so a move that outruns the slide stops dragging
            // until the next press.
            _sliding = false;
        }

        private void Slide_PreviewMouseLeftButtonUp(object sender,
                                                    MouseButtonEventArgs e)
        {
            _sliding = false;
        }

        private void Slide_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Left)
            {
                // Value clamps itself, so repeated presses stop at Minimum or Maximum. Marking the
                // key handled keeps it from going further along the route.
                Value -= SmallChange;
                e.Handled = true;
            }
            else if (e.Key == Key.Right)
            {
                Value += SmallChange;
                e.Handled = true;
            }
        }

        private void Grid_MouseLeftButtonDown(object sender,
                                        MouseButtonEventArgs e)
        {
            // Centres the slide on the click point: with a 10 pixel slide, a click at x 60 gives a
            // margin of 55. This does not set _sliding, so no drag follows.
            var margin = e.GetPosition(this).X -
                            (PART_Slide.ActualWidth / 2);
            SetSlidePosition(margin);
        }

        private void MiddleNotch_MouseLeftButtonDown(object sender,
                                        MouseButtonEventArgs e)
        {
            // Snaps Value to the split point. The event is marked handled so the press does not
            // route on to further handlers.
            Value = Middle;
            e.Handled = true;
        }

        /// <summary>
        /// Each half of the track is stretched to 0..1 and scaled over its own range. With Minimum
        /// 0, Middle 20 and Maximum 100, a percent of 0.25 gives p 0.5 and Value 10, and a percent
        /// of 0.75 gives p 0.5 and Value 60.
        /// </summary>
        private void AlignValueWithSlidePosition()
        {
            var p = SliderPercent;
            if (p < 0.5)
            {
                p = p * 2;
                Value = ((Middle - Minimum) * p) + Minimum;
            }
            else
            {
                p = (p - 0.5) * 2;
                Value = ((Maximum - Middle) * p) + Middle;
            }
        }

        private void AlignSlidePositionWithValue()
        {
            // Returns while hidden; the IsVisibleChanged handler realigns the slide once it is
            // shown.
            if (!IsVisible) { return; }
            double s;
            // Half the usable width: the left half maps Minimum..Middle and the right half maps
            // Middle..Maximum. With usable width 200, Minimum 0, Middle 20 and Maximum 100, Value
            // 10 gives 100 × 0.5 = 50 and Value 60 gives 100 × 0.5 + 100 = 150, matching
            // SliderPercent 0.25 and 0.75.
            var w = InternalUsableWidth * 0.5;
            //Calculate the position of the middle using
            //the current value.
            if (Value < Middle)
            {
                var p = (Value - Minimum) / (Middle - Minimum);
                s = w * p;
            }
            else
            {
                var p = (Value - Middle) / (Maximum - Middle);
                s = w * p + w;
            }
            //Don't let the slider margin become too great.
            var maxLeftMarginValue = ActualWidth -
                                        PART_Slide.ActualWidth;
            if (s > maxLeftMarginValue)
            {
                s = maxLeftMarginValue;
            }
            //If the width has not become initialized we
            //should set the slider to zero.
            if (double.IsNaN(s))
            {
                // NaN never compares greater than the cap, so the cap above lets it through; this
                // check turns it into zero.
                s = 0;
            }
            //Set the slider position.
            PART_Slide.Margin = new
                            Thickness(s, 0, 0, 0);
        }
    }
}
