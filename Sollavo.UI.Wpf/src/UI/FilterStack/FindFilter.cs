/*
 * Filters content by a search text, applying what the user types to a Contains rule only after a
 * 250 ms pause. Each change of ValueToFind sets IsActive at once (true when the text is
 * non-empty), drops any pending timer subscription and subscribes again. When the timer fires, the
 * work is moved to the dispatcher thread and the current text is copied into the rule. Checking
 * the template's check box moves keyboard focus to the text box, unless a value change is in
 * progress.
 */
using System;
using System.Reactive.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;

namespace Sollavo.UI.Wpf.UI.FilterStack
{
    [TemplatePart(Name = "PART_FindText", Type = typeof(TextBox))]
    [TemplatePart(Name = "PART_FindCheck", Type = typeof(CheckBox))]
    public class FindFilter : ContentFilter
    {
        #region DependencyProperties
        public static readonly DependencyProperty ValueToFindProperty;
        #endregion DependencyProperties
        #region Fields
        private TextBox _findText;
        private CheckBox _findCheck;
        private IDisposable _timerSubscription;
        private IObservable<long> _timer;
        /// <summary>
        /// Set only while DelayValueToFindChange runs, so FindCheckChecked can tell focus requests
        /// apart from check changes caused by a value update.
        /// </summary>
        private bool _isValueToFindChanging;
        #endregion Fields
        #region Construction & Destruction
        public FindFilter()
        {
            // UpdateValueToFind writes the text only into a rule that is a
            // ValueFilterRule<string>; any other rule assigned later keeps its own value.
            Rule = new Contains();
        }
        #endregion Construction & Destruction
        #region DependencyProperty wrappers
        public string ValueToFind
        {
            get { return (string)GetValue(ValueToFindProperty); }
            set { SetValue(ValueToFindProperty, value); }
        }
        #endregion DependencyProperty wrappers
        #region Other properties
        public IInputElement InputElement
        {
            // Null until OnApplyTemplate has found PART_FindText.
            get { return _findText; }
        }
        #endregion Other properties
        #region Methods
        public override void ClearFilter()
        {
            base.ClearFilter();
            // The reset goes through the same delay: IsActive turns false at once, but the rule's
            // value is cleared about 250 ms later.
            ValueToFind = "";
        }
        #endregion Methods
        #region Overrides
        static FindFilter()
        {
            // The change callback sends every new ValueToFind through DelayValueToFindChange.
            ValueToFindProperty =
                DependencyProperty.Register("ValueToFind",
                                            typeof(string), typeof(FindFilter),
                                            new UIPropertyMetadata(string.Empty, ValueToFindChanged));
            DefaultStyleKeyProperty.OverrideMetadata(typeof(FindFilter),
                                                     new FrameworkPropertyMetadata(typeof(FindFilter)));
            // Override ContentFilter.PropertyName property metadata with '*'
            // Otherwise ContentFilter.PropertyName would be empty and the filter
            // just would filter nothing.
            PropertyNameProperty.OverrideMetadata(typeof(FindFilter),
                                                  new UIPropertyMetadata("*", FilterPropertyChanged));
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            _findText = Template.FindName("PART_FindText", this) as TextBox;
            _findCheck = Template.FindName("PART_FindCheck", this) as CheckBox;
            if (_findCheck != null)
            {
                _findCheck.Checked += FindCheckChecked;
            }
        }

        private void DelayValueToFindChange(string value)
        {
            _isValueToFindChanging = true;
            try
            {
                IsActive = !string.IsNullOrEmpty(value);
                if (_timer == null)
                {
                    // One cold timer is reused, and each Subscribe starts its own 250 ms
                    // countdown. Typing "a", "ab", "abc" quickly leaves one update, with "abc".
                    _timer = Observable.Timer(TimeSpan.FromMilliseconds(250));
                }
                else
                {
                    // Disposing the earlier subscription cancels its pending tick, so only the
                    // latest change reaches UpdateValueToFind.
                    _timerSubscription.Dispose();
                }
                _timerSubscription = _timer.Subscribe(UpdateValueToFind);
            }
            finally
            {
                _isValueToFindChanging = false;
            }
        }

        private void UpdateValueToFind(long l)
        {
            // Rx timers tick off the UI thread, and dependency properties must be read on their
            // dispatcher thread, so the call re-enters itself there through a synchronous Invoke.
            if (Dispatcher.Thread != Thread.CurrentThread)
            {
                Dispatcher.Invoke(() => { UpdateValueToFind(l); });
                return;
            }
            // The property is read at tick time rather than taken from the change, so the newest
            // text wins.
            if (Rule is ValueFilterRule<string>)
            {
                ((ValueFilterRule<string>)Rule).Value = GetValue(ValueToFindProperty) as string;
            }
        }

        private static void ValueToFindChanged(DependencyObject o, DependencyPropertyChangedEventArgs e)
        {
            (o as FindFilter).DelayValueToFindChange(e.NewValue as string);
        }

        private void FindCheckChecked(object sender, RoutedEventArgs e)
        {
            // No focus move when the template has no text box.
            if (_isValueToFindChanging || _findText == null)
            {
                return;
            }
            _findText.Focus();
        }
        #endregion Overrides
    }
}
