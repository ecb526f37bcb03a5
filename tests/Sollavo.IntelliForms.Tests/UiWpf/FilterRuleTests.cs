/*
 * Value rules (Contains, GreaterThan, LessThanOrEqual) and the None rule are used as LINQ
 * predicates on small mixed lists, including null items. A second test shows how None treats child
 * rules that cannot judge an item, and how a child's change event reaches None's RuleChanged.
 */
using System;
using System.Linq;
using Sollavo.UI.Wpf.UI.FilterStack;
using Xunit;

namespace Sollavo.IntelliForms.Tests.UiWpf
{
    /// <summary>
    /// The rules of the (in-memory) filter stack are plain objects, so they run here; the
    /// queryable stack's rules are dependency objects and need WPF.
    /// </summary>
    public class FilterRuleTests
    {
        [Fact]
        public void ValueRulesFilterAListComparingInTheItemsType()
        {
            var names = new[] { "Ann", "Dan", "Bob", null };
            var numbers = new object[] { 3, 5, 7, null };

            // Ann matches an, so Contains ignores case. The null item does not match.
            Assert.Equal(new[] { "Ann", "Dan" }, names.Where(new Contains { Value = "an" }.Matches));
            // The string Value 5 is compared as a number against the int items, so 7 passes and 5
            // and null do not.
            Assert.Equal(new object[] { 7 }, numbers.Where(new GreaterThan { Value = "5" }.Matches));
            Assert.Equal(new object[] { 3, 5 }, numbers.Where(new LessThanOrEqual { Value = "5" }.Matches));
        }

        [Fact]
        public void NoneSkipsARuleThatCannotJudgeTheItemOnlyWhenWeakRulesAreIgnored()
        {
            var none = new None();
            none.Rules.Add(new IsNull());
            var isTrue = new IsTrue();
            none.Rules.Add(isTrue);
            var changes = 0;
            none.RuleChanged += (s, e) => changes++;

            var items = new object[] { null, true, false, 3, "x" };

            // None keeps an item only if no child rule matches it. null (IsNull) and true (IsTrue)
            // are dropped. With weak rules ignored, IsTrue is skipped for 3 and x instead of
            // failing.
            Assert.Equal(new object[] { false, 3, "x" }, items.Where(i => none.Matches(i, true)));
            // Without ignoring weak rules, IsTrue meeting the non-boolean 3 throws instead of
            // being skipped.
            Assert.Throws<ArgumentException>(() => none.Matches(3));
            // A child rule's change is passed on through None's own RuleChanged, counted once.
            isTrue.RaiseRuleChanged();
            Assert.Equal(1, changes);
        }
    }
}
