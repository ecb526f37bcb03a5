using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace SOLLAVO.Core.Linq
{
    /// <summary>
    /// A dynamic-LINQ filter built in parts: the main text (ProcessText), named parts such as the
    /// free-text part "ft" (SetFilterPart, AppendFilter), all joined with AND. CleanAndProcess
    /// splits the main text's top-level AND clauses into those on stored columns (the parent part)
    /// and those that name computed fields (the children), which only apply after the items are
    /// loaded.
    /// </summary>
    public class Filter
    {
        private const string FreeTextPart = "ft";
        private readonly List<FilterPart> parts = new List<FilterPart>();
        private string mainText;
        private string parentText;
        private string childrenText;

        public void ProcessText(string text)
        {
            mainText = Utils.ReplaceCustomDateFilters(text ?? string.Empty).Trim();
            parentText = mainText;
            childrenText = null;
        }

        public void SetFilterPart(string id, string text)
        {
            parts.RemoveAll(p => p.Id == id);
            parts.Add(new FilterPart() { Id = id, FilterText = text });
        }

        public void AppendFilter(string text)
        {
            parts.Add(new FilterPart() { Id = Guid.NewGuid().ToString(), FilterText = text });
        }

        public void RemoveFreeTextFilter()
        {
            parts.RemoveAll(p => p.Id == FreeTextPart);
        }

        /// <summary>The whole filter: the main text and every part, each in brackets, joined with AND.</summary>
        public string GetFilterComplete()
        {
            return Join(new[] { mainText }.Concat(parts.Select(p => p.FilterText)));
        }

        /// <summary>Moves the top-level AND clauses of the main text that name one of the
        /// '|'-separated computed fields into the children part.</summary>
        public void CleanAndProcess(string computedFields)
        {
            var names = (computedFields ?? string.Empty).Split(new[] { '|' }, StringSplitOptions.RemoveEmptyEntries);
            var parent = new List<string>();
            var children = new List<string>();
            foreach (var clause in SplitAnd(mainText))
            {
                if (names.Any(n => clause.Contains(n)))
                    children.Add(clause);
                else
                    parent.Add(clause);
            }
            parentText = Join(parent);
            childrenText = Join(children);
        }

        /// <summary>The stored-column part of the main text together with the other parts.</summary>
        public string GetFilterParentAndCoumputed()
        {
            return Join(new[] { parentText }.Concat(parts.Select(p => p.FilterText)));
        }

        /// <summary>The clauses on computed fields (after CleanAndProcess).</summary>
        public string GetFilterChildren()
        {
            return childrenText ?? string.Empty;
        }

        private static string Join(IEnumerable<string> texts)
        {
            var list = texts.Where(t => !string.IsNullOrWhiteSpace(t)).Select(t => t.Trim()).ToList();
            if (list.Count == 0) return string.Empty;
            if (list.Count == 1) return list[0];
            return string.Join(" AND ", list.Select(t => "(" + t + ")"));
        }

        /// <summary>Splits on AND outside brackets and string literals.</summary>
        private static List<string> SplitAnd(string text)
        {
            var result = new List<string>();
            if (string.IsNullOrWhiteSpace(text)) return result;
            int depth = 0, start = 0;
            bool quoted = false;
            for (int i = 0; i < text.Length; i++)
            {
                char c = text[i];
                if (c == '"' && (i == 0 || text[i - 1] != '\\')) quoted = !quoted;
                if (quoted) continue;
                if (c == '(') depth++;
                else if (c == ')') depth--;
                else if (depth == 0 && i + 5 <= text.Length && string.Compare(text, i, " AND ", 0, 5, StringComparison.OrdinalIgnoreCase) == 0)
                {
                    result.Add(text.Substring(start, i - start));
                    start = i + 5;
                    i += 4;
                }
            }
            result.Add(text.Substring(start));
            return result.Where(t => !string.IsNullOrWhiteSpace(t)).ToList();
        }
    }
}
