/*
 * Holds child rules in an observable collection, subscribes to each child's RuleChanged as it is
 * added and unsubscribes as it is removed, and raises its own RuleChanged for any of these.
 * Derived classes implement Matches over ApplicableRules. Matches(value, true) sets a flag and the
 * current value for the length of the call, so that ApplicableRules drops children that throw on
 * that value. It restores both afterwards, so a nested call leaves the outer call's state intact.
 */
using System;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Markup;

namespace Sollavo.UI.Wpf.UI.FilterStack
{
    /// <summary>
    /// A rule made of other rules. Adding, removing or changing a child rule raises RuleChanged.
    /// A weak rule is one that cannot judge the value (it throws, as IsTrue does for a non-bool);
    /// when weak rules are ignored, ApplicableRules leaves those out.
    /// </summary>
    [ContentProperty("Rules")]
    public abstract class CompositeFilterRule : IFilterRule
    {
        /// <summary>
        /// Set only while Matches(value, true) runs; it is shared by every call on this instance.
        /// </summary>
        private bool _ignoreWeakRules;
        private object _currentValue;

        protected CompositeFilterRule()
        {
            Rules = new ObservableCollection<IFilterRule>();
            Rules.CollectionChanged += OnRulesChanged;
        }

        public ObservableCollection<IFilterRule> Rules { get; private set; }

        /// <summary>
        /// The rules to evaluate for the value being matched.
        /// </summary>
        protected IEnumerable<IFilterRule> ApplicableRules
        {
            get
            {
                if (!_ignoreWeakRules)
                    return Rules;
                var value = _currentValue;
                // The Where is lazy, so CanMatch runs when the derived Matches enumerates it,
                // which happens while the flag is still set. The value is copied into a local so
                // that the filter keeps the value it was built for.
                return Rules.Where(r => CanMatch(r, value));
            }
        }

        public event EventHandler RuleChanged;

        public abstract bool Matches(object value);

        public bool Matches(object value, bool ignoreWeakRules)
        {
            if (!ignoreWeakRules)
                return Matches(value);

            // Saving and restoring both fields lets a child that is this same rule, or a nested
            // composite, call back in without losing the outer value.
            var oldIgnore = _ignoreWeakRules;
            var oldValue = _currentValue;
            _ignoreWeakRules = true;
            _currentValue = value;
            try
            {
                return Matches(value);
            }
            finally
            {
                _ignoreWeakRules = oldIgnore;
                _currentValue = oldValue;
            }
        }

        public void RaiseRuleChanged()
        {
            OnRuleChanged();
        }

        protected void OnRuleChanged()
        {
            var eh = RuleChanged;
            if (eh != null)
                eh(this, EventArgs.Empty);
        }

        private static bool CanMatch(IFilterRule rule, object value)
        {
            try
            {
                // Each applicable child is evaluated here once and then again by the derived
                // Matches.
                rule.Matches(value);
                return true;
            }
            catch (ArgumentException)
            {
                return false;
            }
            catch (InvalidCastException)
            {
                return false;
            }
            catch (FormatException)
            {
                return false;
            }
            catch (NotSupportedException)
            {
                return false;
            }
        }

        /// <summary>
        /// A Replace reports both the old and the new item, so the old child is unsubscribed and
        /// the new one subscribed.
        /// </summary>
        private void OnRulesChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.OldItems != null)
                foreach (IFilterRule rule in e.OldItems)
                    rule.RuleChanged -= OnChildRuleChanged;
            if (e.NewItems != null)
                foreach (IFilterRule rule in e.NewItems)
                    rule.RuleChanged += OnChildRuleChanged;
            // Raised for every collection change, including a move, so listeners filter again.
            OnRuleChanged();
        }

        private void OnChildRuleChanged(object sender, EventArgs e)
        {
            OnRuleChanged();
        }
    }
}
