/*
 * Provides a templated search box that turns typed text into a LINQ expression filter. Setting
 * ValueToFind marks the filter active when the text is non-empty and copies the text into the
 * value rule. Every property change is pushed into a subject, throttled, and re-raised on the
 * dispatcher as FilterChanged. Filter builds one rule test per property expression produced from
 * PropertyName and joins them with OrElse, so an item matches when any of those properties passes
 * the rule.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Reactive;
using System.Reactive.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Reactive.Concurrency;
using System.Reactive.Subjects;
using Expression = System.Linq.Expressions.Expression;

namespace Sollavo.UI.Wpf.UI.QueryableFilterStack
{
    [TemplatePart(Name = "PART_FindText", Type=typeof(TextBox))]
    [TemplatePart(Name = "PART_FindCheck", Type = typeof(CheckBox))]
    public class FindFilter : ContentControl, IRuleBasedFilter
    {

        #region token 

        /// <summary>
        /// Default value of PropertyName, which is handed to GetPropertyExpressions as it stands
        /// whenever no other name is set.
        /// </summary>
        public const string AllPropertiesToken = "*";
        
        public static readonly IList<char> MultipleProperiesSeparatorTokens = new List<char> {',', ';', ' '}.AsReadOnly();

        #endregion token

        #region DependencyProperty

        public static readonly DependencyProperty IsActiveProperty = DependencyProperty.Register(
            "IsActive", typeof (bool), typeof (FindFilter), new UIPropertyMetadata(false, FilterPropertyChanged));

        public static readonly DependencyProperty PropertyNameProperty = DependencyProperty.Register(
            "PropertyName", typeof (string), typeof (FindFilter), new UIPropertyMetadata(AllPropertiesToken, FilterPropertyChanged));

        public static readonly DependencyProperty ValueToFindProperty = DependencyProperty.Register(
            "ValueToFind", typeof (string), typeof (FindFilter), new UIPropertyMetadata(String.Empty, ValueToFindChanged));

        public static readonly DependencyProperty RuleProperty = DependencyProperty.Register(
            "Rule", typeof (IValueFilterRule), typeof (FindFilter),
            new UIPropertyMetadata(null, FilterPropertyChanged));

        #endregion 

        static FindFilter()
        {
            // Overriding the IsEnabled metadata routes enable and disable through
            // FilterPropertyChanged, which clears IsActive when the control is disabled.
            IsEnabledProperty.OverrideMetadata(typeof(FindFilter), new UIPropertyMetadata(true, FilterPropertyChanged));
            DefaultStyleKeyProperty.OverrideMetadata(typeof(FindFilter), new FrameworkPropertyMetadata(typeof(FindFilter)));
        }

        protected static void FilterPropertyChanged(DependencyObject o, DependencyPropertyChangedEventArgs e)
        {
            var filter = o as FindFilter;
            if(filter == null)
            {
                return;
            }

            // Clearing IsActive here re-enters this callback and pushes a second change; the
            // throttle folds both into one FilterChanged.
            if (e.Property == IsEnabledProperty && !(bool)e.NewValue)
                filter.IsActive = false;
            filter._changes.OnNext(Unit.Default);
        }

        protected void OnFilterChanged()
        {
            OnFilterChanged(this, new EventArgs<UI.FilterStack.FilterChangeSource>(UI.FilterStack.FilterChangeSource.NotSpecified));
        }

        #region fields
        private TextBox _findText = null;
        private CheckBox _findCheck = null;

        #endregion
        #region properties

        public IValueFilterRule Rule
        {
            get => (IValueFilterRule)GetValue(RuleProperty);
            set => SetValue(RuleProperty, value);
        }

        public bool IsActive
        {
            get => (bool)GetValue(IsActiveProperty);
            set => SetValue(IsActiveProperty, value);
        }

        public string PropertyName
        {
            get => (string)GetValue(PropertyNameProperty);
            set => SetValue(PropertyNameProperty, value);
        }

        public string ValueToFind
        {
            get => (string)GetValue(ValueToFindProperty);
            set => SetValue(ValueToFindProperty, value);
        }

        public IInputElement InputElement
        {
            get
            {
                return _findText;
            }
        }

        #endregion
        #region events
        public event EventHandler<EventArgs<UI.FilterStack.FilterChangeSource>> FilterChanged;

        #endregion

        /// <summary>
        /// Every change that affects the filter is pushed here. The constructor's throttled
        /// subscription is the only reader, so a push made before that subscription exists is lost.
        /// </summary>
        private Subject<Unit> _changes = new Subject<Unit>();

        #region constructor
        public FindFilter()
            : this(Scheduler.Default)
        {
        }

        public FindFilter(IScheduler scheduler)
        {
            // A default rule is set first because ValueToFindChanged writes to Rule.Value. The
            // push this assignment causes happens before the subscription below exists, so it
            // raises no FilterChanged.
            Rule = new StartsWith();
            // Bursts of changes are collapsed. For example, three keystrokes 100 ms apart raise
            // one FilterChanged 250 ms after the last one, and ObserveOnDispatcher raises it on
            // the UI thread. Passing a test scheduler to this constructor controls the timing.
            _changes.Throttle(TimeSpan.FromMilliseconds(250), scheduler)
                .ObserveOnDispatcher()
                .Subscribe(v =>
                {
                    OnFilterChanged();
                });
        }
        #endregion
        #region methods
        #region overrides

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            // If a template part is missing, its field stays null; InputElement then returns null,
            // and checking the box does nothing.
            _findText = Template.FindName("PART_FindText", this) as TextBox;
            _findCheck = Template.FindName("PART_FindCheck", this) as CheckBox;

            if (_findCheck != null)
            {
                _findCheck.Checked += findCheck_Checked;
            }
        }

        #endregion

        #region private methods
        private static void ValueToFindChanged(DependencyObject o, DependencyPropertyChangedEventArgs e)
        {
            var filter = o as FindFilter;
            // Null or empty search text deactivates the filter. The rule gets the new text before
            // the change is signalled, and Rule must be non-null here.
            filter.IsActive = !string.IsNullOrEmpty(filter.ValueToFind);
            filter.Rule.Value = filter.ValueToFind;
            FindFilter.FilterPropertyChanged(o, e);
        }

        private void findCheck_Checked(object sender, RoutedEventArgs e)
        {
            if(_findText == null)
            {
                return;
            }
            // Checking the box moves keyboard focus to the search text so typing can start at
            // once.
            _findText.Focus();
        }

        #endregion
        #region internal methods

        public Expression Filter(ParameterExpression param, bool ignoreWeakRules)
        {
            // For property expressions a, b and c the result is OrElse(OrElse(a, b), c). An empty
            // list yields null, meaning no condition at all.
            List<Expression> expressions = PropertyName.GetPropertyExpressions(param).Select(p => Rule.Filter(p)).WhereNotNull().ToList();
                
            if(!expressions.Any()) return null;

            return expressions.Aggregate(Expression.OrElse);

        }

        public Expression Filter(ParameterExpression param)
        {
            return Filter(param, false);
        }

        #endregion internal methods

        protected virtual void OnFilterChanged(object sender, EventArgs<UI.FilterStack.FilterChangeSource> e)
        {
            var handler = FilterChanged;
            handler?.Invoke(sender, e);
        }

        #endregion methods

        #region IQueryableFilter Members

        IFilterRule IRuleBasedFilter.Rule
        {
            get { return Rule; }
            set
            {
                // Only value rules can take the search text, so any other rule, and also null, is
                // rejected with ArgumentException.
                if (!(value is IValueFilterRule))
                {
                    throw new ArgumentException("The rule used for the FindFilter must be an IValueFilterRule.", "value");
                }
                Rule = value as IValueFilterRule;
            }
        }

        #endregion

    }
}
