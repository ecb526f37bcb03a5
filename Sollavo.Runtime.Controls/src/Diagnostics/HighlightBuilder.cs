/*
 * Rewrites a FlowDocument so that it shows a formula with each found occurrence of each
 * highlight's reference text in that highlight's colour and the remaining text in black.
 * Occurrences are first collected as start, length and colour, taking the longest reference texts
 * first so that a shorter text inside a longer one is not coloured again. The spans are then
 * sorted by start and appended in order to the end of the document as alternating plain and
 * coloured runs.
 */
using System;
using System.Linq;
using System.Windows.Documents;
using System.Windows.Media;

namespace Sollavo.Runtime.Controls.Diagnostics
{
    public static class HighlightBuilder
    {
        public static void CreateHighlightedText(this FlowDocument document, string formula, HighlightArea[] highlights)
        {
            document.Blocks.Clear();

            var formulaSafe = formula ?? string.Empty;
            var highlightPortions = new System.Collections.Generic.List<Tuple<int, int, Color>>();

            // Example: for formula "A1+A10" with texts "A1" and "A10", A10 adds (3,3), then A1
            // adds (0,2), and the A1 match at 3 is skipped because it starts inside A10's span.
            highlights.OrderByDescending(h => h.ReferenceText.Length).ForEach(
                highlight =>
                {
                    var index = 0;
                    var searchLength = highlight.ReferenceText.Length;
                    while ((index = formulaSafe.IndexOf(highlight.ReferenceText, index, StringComparison.Ordinal)) != -1)
                    {
                        var p1 = index;
                        var p2 = index + searchLength;

                        // A match is skipped when its start or end lies within a span already
                        // taken, with both bounds inclusive. Because longer texts came first, a
                        // new match can never enclose an earlier span entirely.
                        if (highlightPortions.Any(c => (p1 >= c.Item1 && p1 <= c.Item1 + c.Item2) || (p2 >= c.Item1 && p2 <= c.Item1 + c.Item2)))
                        {
                            index++;
                            continue;
                        }

                        highlightPortions.Add(Tuple.Create(index, searchLength, highlight.Color));
                        // Advancing by one rather than by the match length also finds overlapping
                        // occurrences of the same text.
                        index++;
                    }
                });

            highlightPortions.Sort((a, b) => a.Item1.CompareTo(b.Item1));
            if (highlightPortions.Any())
            {
                var lastIndex = 0;
                foreach (var portion in highlightPortions)
                {
                    int searchStartIndex = portion.Item1;
                    int probableLength = portion.Item2;
                    var color = portion.Item3;

                    // The spans are disjoint and sorted, so the gap from the end of the previous
                    // span to this start is never negative.
                    var nonHighlightedText = formulaSafe.Substring(lastIndex, searchStartIndex - lastIndex);
                    if (!string.IsNullOrEmpty(nonHighlightedText))
                    {
                        var nonHighlightedTextRange = new TextRange(document.ContentEnd, document.ContentEnd)
                            { Text = nonHighlightedText };

                        nonHighlightedTextRange.ApplyPropertyValue(TextElement.ForegroundProperty, System.Windows.Media.Brushes.Black);
                    }

                    var highlightedPortion = formulaSafe.Substring(searchStartIndex, probableLength);
                    var highlightedTextRange = new TextRange(document.ContentEnd, document.ContentEnd)
                        { Text = highlightedPortion };

                    highlightedTextRange.ApplyPropertyValue(TextElement.ForegroundProperty, new SolidColorBrush(color));
                    lastIndex = searchStartIndex + probableLength;
                }

                if (lastIndex < formulaSafe.Length)
                {
                    // still more non-highlighted text to go...
                    var nonHighlightedText = formulaSafe.Substring(lastIndex);
                    var nonHighlightedTextRange = new TextRange(document.ContentEnd, document.ContentEnd)
                        { Text = nonHighlightedText };

                    nonHighlightedTextRange.ApplyPropertyValue(TextElement.ForegroundProperty, System.Windows.Media.Brushes.Black);
                }
            }
            else
            {
                // this is needed to set the content back since we
                // cleared it above
                var nonHighlightedTextRange = new TextRange(document.ContentEnd, document.ContentEnd);
                // No foreground is applied here, so the text keeps the document's default colour.
                nonHighlightedTextRange.Text = formulaSafe;
            }
        }
    }
}
