/*
 * A WPF user control that presents a SheetViewModel, held as its DataContext, inside the
 * FormScroller element created from its XAML. Its offset properties read and move that scroller.
 * The ScaleX and ScaleY dependency properties pass their new values on to the view model. Each
 * value is coerced before the change callback runs.
 */
using System.Windows;
using System.Windows.Controls;
using System.ComponentModel;
using Prism.Events;
using Sollavo.Runtime.UI.ViewModel.Sheet;
using Sollavo.Runtime.Presentation.Layout;

namespace Sollavo.Runtime.Controls.LorviLin
{
    /// <summary>
    /// Interaction logic for FormControl.xaml
    /// </summary>
    public partial class FormControl : UserControl
    {
        public IEventAggregator EventAggregator;

        #region Constructors

        public FormControl()
        {
            // FormScroller and the other named XAML elements stay null until this call builds the
            // element tree.
            InitializeComponent();
        }

        #endregion

        #region Properties

        /// <summary>
        /// The ViewModel for the form. Because all of our binding happens through the view model
        /// there is no need to add dependency properties for any other model properties.
        /// </summary>
        public SheetViewModel ViewModel
        {
            // Returns null when DataContext holds anything other than a SheetViewModel, such as an
            // inherited context of another type.
            get { return DataContext as SheetViewModel; }
            set { DataContext = value; }
        }

        public double VerticalScrollOffset
        {
            get
            {
                // -1 marks a missing scroller, because a real scroll offset is never negative.
                if( null == FormScroller ) return -1;
                return FormScroller.VerticalOffset;
            }
            set
            {
                // Without a scroller the assignment is dropped silently and nothing is stored for
                // later.
                FormScroller?.ScrollToVerticalOffset(value);
            }
        }

        public double HorizontallScrollOffset
        {
            get
            {
                // Same -1 rule as the vertical offset.
                if (null == FormScroller) return -1;
                return FormScroller.HorizontalOffset;
            }
            set
            {
                FormScroller?.ScrollToHorizontalOffset(value);
            }
        }

        public ICollectionView ContextMenuSource
        {
            get { return (ICollectionView)GetValue(ContextMenuSourceProperty); }
            set { SetValue(ContextMenuSourceProperty, value); }
        }

        /// <summary>
        /// Registered without metadata, so the default is null.
        /// </summary>
        public static readonly DependencyProperty ContextMenuSourceProperty = 
            DependencyProperty.Register("ContextMenuSource", typeof(ICollectionView), typeof(FormControl));

        /// <summary>
        /// Scale X allows us to scale the font size reported to the UI
        /// </summary>
        public double ScaleX
        {
            get { return (double)GetValue(ScaleXProperty); }
            set { SetValue(ScaleXProperty, value); }
        }

        /// <summary>
        /// The default is 1.0. WPF runs the change callback only when the coerced value differs
        /// from the old one. Going from 1.0 to 1.5 pushes 1.5 to the view model, but setting 1.5
        /// again does nothing.
        /// </summary>
        public static readonly DependencyProperty ScaleXProperty =
            DependencyProperty.Register("ScaleX", typeof(double), typeof(FormControl),
                new UIPropertyMetadata(1.0, OnScaleXChanged, OnCoerceScaleX));

        private static object OnCoerceScaleX(DependencyObject o, object value)
        {
            if (!(o is FormControl control)) return value;
            return control.OnCoerceScaleX((double)value);
        }

        private static void OnScaleXChanged(DependencyObject o, DependencyPropertyChangedEventArgs e)
        {
            if (o is FormControl control)
                control.OnScaleXChanged((double)e.OldValue, (double)e.NewValue);
        }

        /// <summary>
        /// Identity coercion here. A subclass can override it to clamp the value before the change
        /// callback sees it.
        /// </summary>
        protected virtual object OnCoerceScaleX(double value)
        {
            return value;
        }

        protected virtual void OnScaleXChanged(double oldValue, double newValue)
        {
            // A scale set while no view model is attached is not replayed when one is assigned
            // later, so the view model keeps its own value.
            if (ViewModel is null) return;
            ViewModel.ScaleX = newValue;
        }

        /// <summary>
        /// ScaleY allows us to scale the font size reported to the UI
        /// </summary>
        public double ScaleY
        {
            get { return (double)GetValue(ScaleYProperty); }
            set { SetValue(ScaleYProperty, value); }
        }

        public static readonly DependencyProperty ScaleYProperty =
            DependencyProperty.Register("ScaleY", typeof(double), typeof(FormControl),
                new UIPropertyMetadata(1.0, OnScaleYChanged, OnCoerceScaleY));

        private static object OnCoerceScaleY(DependencyObject o, object value)
        {
            if (!(o is FormControl control)) return value;
            return control.OnCoerceScaleY((double)value);
        }

        private static void OnScaleYChanged(DependencyObject o, DependencyPropertyChangedEventArgs e)
        {
            if (o is FormControl control)
                control.OnScaleYChanged((double)e.OldValue, (double)e.NewValue);
        }

        protected virtual object OnCoerceScaleY(double value)
        {
            return value;
        }

        /// <summary>
        /// Same as OnScaleXChanged, but for ScaleY.
        /// </summary>
        protected virtual void OnScaleYChanged(double oldValue, double newValue)
        {
            if (ViewModel is null) return;
            ViewModel.ScaleY = newValue;
        }

        #endregion

        #region Methods

        public void ScrollToHome()
        {
            // Scrolls to the top-left corner, or does nothing when no scroller exists.
            FormScroller?.ScrollToHome();
        }

        #endregion
    }
}
