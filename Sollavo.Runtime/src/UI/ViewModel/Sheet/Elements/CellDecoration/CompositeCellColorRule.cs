/*
 * Combines several cell color rules into one, asks them in order of priority, and takes the first
 * brush any of them returns. Each rule is stored with its priority and its position at insertion,
 * so rules of equal priority are asked in the order they were added. Changing a priority keeps
 * that position.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media;
using Sollavo.Runtime.Structure.Forms;

namespace Sollavo.Runtime.UI.ViewModel.Sheet.Elements.CellDecoration
{
    public class CompositeCellColorRule : ICellColorRule
    {
        /// <summary>
        /// Each entry is (priority, insertion index, rule). The index is the list count at the
        /// moment the rule is added.
        /// </summary>
        private List<System.Tuple<int, int, ICellColorRule>> _rules = new List<System.Tuple<int, int, ICellColorRule>>();

        public CompositeCellColorRule() {}

        public CompositeCellColorRule(IEnumerable<ICellColorRule> rules) { AddRules(rules); }

        public void AddRule(ICellColorRule rule, int rulePriority = 0)
        {
            _rules.Add(System.Tuple.Create(rulePriority, _rules.Count, rule));
        }

        public void AddRules(IEnumerable<ICellColorRule> rules)
        {
            foreach (ICellColorRule rule in rules)
            {
                AddRule(rule);
            }
        }

        public int GetRulePriority(ICellColorRule rule, out bool found)
        {
            System.Tuple<int, int, ICellColorRule> t = _rules.FirstOrDefault(x => x.Item3 == rule);
            found = t != null;
            if (!found) return 0;
            return t.Item1;
        }

        public bool SetRulePriority(ICellColorRule rule, int priority)
        {
            System.Tuple<int, int, ICellColorRule> t = _rules.FirstOrDefault(x => x.Item3 == rule);
            if (t == null) return false;
            int index = t.Item2;
            _rules.Remove(t);
            _rules.Add(System.Tuple.Create(priority, index, rule));
            return true;
        }

        /// <summary>
        /// Higher priority comes first and ties go by insertion index: if A is added first with
        /// priority 0 and B second with priority 5, the order is B, then A.
        /// </summary>
        public IEnumerable<ICellColorRule> SortedRules { get { return _rules.OrderByDescending(x => x.Item1)
                    .ThenBy(x => x.Item2)
                    .Select(x => x.Item3); } }

        /// <summary>
        /// Returns null when the list is empty or every rule returns null.
        /// </summary>
        public Brush GetCellColor(CellElement cell)
        {
            foreach (ICellColorRule rule in SortedRules)
            {
                Brush result = rule.GetCellColor(cell);
                if (result != null) return result;
            }
            return null;
        }
    }
}
