/*
 * Builds a WPF FormattedText that copies a FlowDocument's text and per-run formatting.
 * GetRunsAndParagraphs walks the document once in order. GetText joins the run texts and adds a
 * newline at each paragraph end. GetFormattedText replays the same walk, keeping an offset into
 * that string so that each run's fonts, brush and decorations cover exactly its own characters.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Windows.Documents;
using System.Windows.Media;

namespace Sollavo.Runtime.Controls.Documents
{
    /// <summary>
    /// Helper class for extending FlowDocuments.
    /// </summary>
    public static class FlowDocumentExtensions
    {
        /// <summary>
        /// Each element is yielded at its closing position, so runs come before the paragraph that
        /// holds them. Other element types are skipped, but runs nested inside them are still
        /// yielded.
        /// </summary>
        private static IEnumerable<TextElement> GetRunsAndParagraphs(FlowDocument doc)
        {
            TextPointer position = doc.ContentStart;
            while (position != null && position.CompareTo(doc.ContentEnd) <= 0)
            {
                // Testing for ElementEnd means each element is reported once, when its closing tag
                // is next.
                if (position.GetPointerContext(LogicalDirection.Forward) == TextPointerContext.ElementEnd)
                {
                    Run r = position.Parent as Run;
                    if (r != null)
                    {
                        yield return r;
                    }
                    else
                    {
                        Paragraph p = position.Parent as Paragraph;
                        if (p != null)
                        {
                            yield return p;
                        }
                    }
                }

                position = position.GetNextContextPosition(LogicalDirection.Forward);
            }
        }

        /// <summary>
        /// Gets a formatted text object from the contents of the given Flow Document.
        /// </summary>
        /// <param name="doc">The Flow document.</param>
        /// <returns>The newly created Formatted Text based on the given Flow document.</returns>
        public static FormattedText GetFormattedText(this FlowDocument doc)
        {
            if (doc == null)
            {
                throw new System.ArgumentNullException("doc");
            }

            // The document's own font settings apply to the whole string first, and each run then
            // overrides its own range.
            FormattedText ft = new FormattedText(
                GetText(doc),
                CultureInfo.CurrentCulture,
                doc.FlowDirection,
                new Typeface(doc.FontFamily, doc.FontStyle, doc.FontWeight, doc.FontStretch),
                doc.FontSize,
                doc.Foreground);
            // The offset stays in step with GetText because both walk the same sequence.
            int pos = 0;

            foreach (TextElement te in GetRunsAndParagraphs(doc))
            {
                Run run = te as Run;
                if (run != null)
                {
                    int len = run.Text.Length;
                    ft.SetFontFamily(run.FontFamily, pos, len);
                    ft.SetFontStyle(run.FontStyle, pos, len);
                    ft.SetFontWeight(run.FontWeight, pos, len);
                    ft.SetFontSize(run.FontSize, pos, len);
                    ft.SetForegroundBrush(run.Foreground, pos, len);
                    ft.SetFontStretch(run.FontStretch, pos, len);
                    ft.SetTextDecorations(run.TextDecorations, pos, len);

                    pos += len;
                }
                else
                {
                    // This skips the newline that GetText writes for each paragraph end.
                    pos += System.Environment.NewLine.Length;
                }
            }

            return ft;
        }

        private static string GetText(FlowDocument doc)
        {
            StringBuilder sb = new StringBuilder();

            foreach (TextElement te in GetRunsAndParagraphs(doc))
            {
                Run run = te as Run;
                // For example, a paragraph holding runs "ab" and "c" gives "abc" plus a newline.
                sb.Append(run == null ? System.Environment.NewLine : run.Text);
            }

            return sb.ToString();
        }
    }
}
