/*
 * Turns a cell's formatted text into positioned text chunks. The private LayoutTextBlock measures
 * the text and caches a TextBlockWithMetrics on the ILayedOutText through
 * CreateTextBlockWithMetrics. That method runs SplitAndComputeMetrics to cut the text into
 * measured single-format spans, then Wrap or BreakOnCarriageReturns to group the spans into lines.
 * The static LayoutTextBlock then places each chunk inside the model rect by alignment. Wrap asks
 * SplitSpan to cut spans that do not fit, and SplitSpan chooses OptimizedSplitSpan or
 * OriginalSplitSpan from the OptimizeSplitSpan app setting on every call.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;
using System.Text;
using System.Windows;
using Sollavo.Core.Collections.Spans;
using Sollavo.Core.Layout;
using Sollavo.Runtime.Calculation.Formatting;
using Sollavo.Runtime.Presentation.Standard;

namespace Sollavo.Runtime.Presentation.Layout.Text
{
  public class TextLayoutEngine
  {
    /// <summary>
    /// This is the only source of text measurements; every width, height and descent used for
    /// wrapping and placement comes from its ComputeMetrics.
    /// </summary>
    private readonly ITextMetricCalculator _textMetricCalculator;

    public TextLayoutEngine(ITextMetricCalculator textMetricCalculator)
    {
      _textMetricCalculator = textMetricCalculator;
    }

    /// <summary>
    /// Measures one run and pairs it with its format. hasCarriageReturn records that the run was
    /// closed by a newline; the newline itself is not part of Text.
    /// </summary>
    private TextWithMetrics WithMetrics(IViewportMapping viewportMapping, string text, TextFormat format, bool hasCarriageReturn)
    {
      var size = _textMetricCalculator.ComputeMetrics(viewportMapping, text, format);

      return new TextWithMetrics
      {
        Text = text,
        Format = format,
        Height = size.Height,
        Width = size.Width,
        Descent = size.Descent,
        EndsWithCarriageReturn = hasCarriageReturn
      };
    }

    /// <summary>
    /// Marks the Fill position as an empty chunk that is never measured. The static LayoutTextBlock
    /// recognises it by type and switches to right alignment at that point.
    /// </summary>
    private class FilledEmptyText : TextWithMetrics
    {
    }

    /// <summary>
    /// Walks the text one format span at a time and emits a measured chunk for each run of
    /// same-format characters, closing a run at every newline and at every format boundary. When
    /// formatActions are given, Space actions first insert characters, and a Fill action records
    /// where a FilledEmptyText marker goes.
    /// </summary>
    private IEnumerable<TextWithMetrics> SplitAndComputeMetrics(IViewportMapping viewportMapping, string text, IFormatSpans<TextFormat> formatting, IEnumerable<FormatAction> formatActions, Dimension availableWidth)
    {
      var spans = new List<TextWithMetrics>();
      var span = new StringBuilder();
      var fillIndex = -1;
      #region FillF
      // Rebuilds the formatting as a FormattedText so that inserted characters shift the following
      // spans along with the text.
      if (formatActions != null)
      {
        var txt = new FormattedText();
        foreach (var valueSpan in formatting.Spans)
        {
          txt.ApplyFormat(valueSpan.Start, valueSpan.End, valueSpan.Value);
        }
        txt.Text = text;
        // Counts the insertions made so far, since each one moves later action indexes one place
        // right. For example, Space actions at 3 and 7 insert at 3 and then at 8.
        int correction = 0;
        foreach (var formatAction in formatActions)
        {
          if (formatAction.Action.StartsWith("Space:"))
          {
            // The character to insert is the one right after the six-character "Space:" prefix.
            var ch = formatAction.Action[6];
            var i = formatAction.Index + correction;
            text = text.Substring(0, i) + ch + text.Substring(i, text.Length - i);
            txt.InsertAndExtendSpan(i, 1);
            txt.Text = text;
            // The inserted character gets the format found at its position, with a fixed colour
            // applied, as its own one-character span.
            var f = txt.GetFormat(i);
            txt.SetSpan(i, 1, f.WithColor(Color.FromArgb(16777215u)));
            correction++;
          }
          else if (formatAction.Action.StartsWith("Fill: ") && formatting.Spans.Count() == 1)
          {
            // A fill position is recorded only when the incoming formatting has exactly one span;
            // otherwise fillIndex stays -1 and no marker is emitted. A later Fill action replaces
            // an earlier one.
            fillIndex = formatAction.Index + correction;
          }
        }
        // From here on the adjusted spans are used, and their positions match the lengthened text.
        formatting = txt;
      }
      #endregion

      foreach (var valueSpan in formatting.Spans)
      {
        int j;
        // The loop also stops at the end of the text, so a span reaching past the text is cut
        // short.
        for (j = 0; j < valueSpan.Length && (j + valueSpan.Start) < text.Length; j++)
        {
          // Pending text is flushed before the marker so that the marker sits between the text
          // before and after the fill position. The character at that position is still processed
          // below.
          if (j + valueSpan.Start == fillIndex)
          {
            if (span.Length > 0)
            {
              spans.Add(WithMetrics(viewportMapping, span.ToString(), valueSpan.Value, false));
              span.Clear();
            }
            spans.Add(new FilledEmptyText { Text = "", Format = valueSpan.Value });
          }
          var chr = text[j + valueSpan.Start];
          if (chr == '\n')
          {
            var text_1 = span.ToString();
            // An empty line still yields a one-space chunk, so it gets measured and takes up a
            // line's height.
            if (text_1.Length == 0)
            {
              text_1 = " ";
            }
            spans.Add(WithMetrics(viewportMapping, text_1, valueSpan.Value, true));
            span.Clear();
          }
          else
          {
            span.Append(chr);
          }
        }

        // Runs never cross span boundaries: leftover text is flushed with this span's format
        // before the next span starts.
        if (span.Length > 0)
        {
          spans.Add(WithMetrics(viewportMapping, span.ToString(), valueSpan.Value, false));
          span.Clear();
        }
        // A fill index equal to the text length places the marker after the last character.
        if (j + valueSpan.Start == fillIndex && fillIndex == text.Length)
        {
          spans.Add(new FilledEmptyText { Text = "", Format = valueSpan.Value });
        }
      }
      return spans;
    }

    /// <summary>
    /// Non-wrapping path: ends a line after each chunk flagged EndsWithCarriageReturn and emits any
    /// trailing chunks as a last line. No chunks give no lines.
    /// </summary>
    private static IEnumerable<TextLineWithMetrics> BreakOnCarriageReturns(IEnumerable<TextWithMetrics> spans)
    {
      var spanEnum = spans.GetEnumerator();
      var line = new TextLineWithMetrics();

      while (spanEnum.MoveNext())
      {
        var currentSpan = spanEnum.Current;
        line.Add(currentSpan);

        if (currentSpan.EndsWithCarriageReturn)
        {
          yield return line;
          line = new TextLineWithMetrics();
        }
      }

      if (line.ChunkCount > 0)
      {
        yield return line;
      }
    }

    /// <summary>
    /// Greedy wrapping: a chunk joins the current line while its width is strictly below the
    /// remaining width. A chunk that does not fit is split with SplitSpan, which forces a mid-word
    /// break only when the line is still empty. On a non-empty line a failed split ends the line
    /// and the chunk is retried on a fresh one. Example: with 100 available and chunks of 60 and
    /// 50, the 60 fits and leaves 40. The 50 is then split on a space to fit 40 or, failing that,
    /// moved whole to the next line, where it fits.
    /// </summary>
    private IEnumerable<TextLineWithMetrics> Wrap(IViewportMapping viewportMapping, IEnumerable<TextWithMetrics> spans, Dimension availableWidth)
    {
      var spanEnum = spans.GetEnumerator();
      var line = new TextLineWithMetrics();
      var available = availableWidth;

      while (spanEnum.MoveNext())
      {
        var span = spanEnum.Current;
        var fitted = false;

        while (true)
        {
          if (span.Width < available)
          {
            available -= span.Width;
            line.Add(span);

            if (span.EndsWithCarriageReturn)
            {
              yield return line;
              line = new TextLineWithMetrics();
              available = availableWidth;
            }

            fitted = true;
            break;
          }

          // SplitSpan replaces span with the remainder through ref, so the loop keeps splitting
          // the rest until it fits.
          var front = SplitSpan(viewportMapping, ref span, available, line.ChunkCount == 0);

          if (front == null)
          {
            // SplitSpan returned null even though the split was forced; the chunk is then placed
            // whole on its own line below, wider than the available width.
            if (line.ChunkCount == 0)
              break;

            yield return line;

            line = new TextLineWithMetrics();
            available = availableWidth;
            continue;
          }

          line.Add(front);

          yield return line;

          line = new TextLineWithMetrics();
          available = availableWidth;
        }

        if (fitted)
          continue;

        line.Add(span);
        yield return line;

        line = new TextLineWithMetrics();
        available = availableWidth;
      }

      if (line.ChunkCount > 0)
      {
        yield return line;
      }
    }

    /// <summary>
    /// Runs the measuring and line-building steps and collects the lazily produced lines into one
    /// block, so the splitting happens once, here.
    /// </summary>
    private TextBlockWithMetrics CreateTextBlockWithMetrics(IViewportMapping viewportMapping, string text, IFormatSpans<TextFormat> formatting, IEnumerable<FormatAction> formatActions, bool wrap, bool ocr, Dimension availableWidth)
    {
      var metrics = SplitAndComputeMetrics(viewportMapping, text, formatting, formatActions, availableWidth);
      var lines = wrap
                    ? Wrap(viewportMapping, metrics, availableWidth)
                    : BreakOnCarriageReturns(metrics);
      var textBlock = new TextBlockWithMetrics();

      foreach (var line in lines)
      {
        textBlock.Add(line);
      }

      return textBlock;
    }

    /// <summary>
    /// Returns the front part that fits and replaces span with the rest, or returns null when no
    /// split is made. The setting is read on each call: when it is absent OptimizedSplitSpan is
    /// used, and a value that bool.TryParse rejects leaves false and selects OriginalSplitSpan.
    /// </summary>
    private TextWithMetrics SplitSpan(IViewportMapping viewportMapping, ref TextWithMetrics span, Dimension availableWidth, bool forceSplit)
    {
      var optimizeSplitSpan = true;
      var appSetting = ConfigurationManager.AppSettings["OptimizeSplitSpan"];
      if (appSetting != null)
      {
        bool.TryParse(appSetting, out optimizeSplitSpan);
      }

      return optimizeSplitSpan
               ? OptimizedSplitSpan(viewportMapping, ref span, availableWidth, forceSplit)
               : OriginalSplitSpan(viewportMapping, ref span, availableWidth, forceSplit);
    }

    /// <summary>
    /// Estimates how many characters fit, clamps the estimate to the span length, then tries a
    /// break on a space; spans of one character skip that step. Without forceSplit the space result
    /// is returned as it is, even when null. With forceSplit, a failed space split falls back to
    /// SplitSpanForce.
    /// </summary>
    private TextWithMetrics OptimizedSplitSpan(IViewportMapping viewportMapping, ref TextWithMetrics span, Dimension availableWidth, bool forceSplit)
    {
      var fullLength = span.Text.Length;
      var estimatedCharacters = GetEstimatedNumberOfCharacters(span.Format.Size, availableWidth);

      if(estimatedCharacters > fullLength)
      {
        estimatedCharacters = fullLength;
      }

      if (fullLength > 1)
      {
        var toReturn = SplitSpanOnSpace(viewportMapping, ref span, availableWidth, estimatedCharacters);

        if (!forceSplit || toReturn != null)
        {
          return toReturn;
        }
      }

      // We're not forcing the split-span: don't force anything!
      if(!forceSplit)
      {
        return null;
      }

      // We're forcing the split-span
      return SplitSpanForce(viewportMapping, ref span, availableWidth, estimatedCharacters);
    }

    /// <summary>
    /// Starts at the space nearest the estimate. It then walks forward space by space while the
    /// prefix stays under the width, or backward until a prefix fits. The returned front excludes
    /// the chosen space, and the remainder starts after it.
    /// </summary>
    private TextWithMetrics SplitSpanOnSpace(IViewportMapping viewportMapping, ref TextWithMetrics span, Dimension availableWidth, int estimatedCharacters)
    {
      var localString = span.Text;

      // Determine the position that would be the font's size above the length of the available width
      // We know that we can't split the whole word so we can assume that the character at the position is fine
      // Walk backwards to find a preceding space
      // Compute the metrics of the partial string
      var estimatedSplitOnSpacePosition = GetEstimatedPositionOnSpace(localString, estimatedCharacters);
      var estimatedMetrics = _textMetricCalculator.ComputeMetrics(viewportMapping, localString.Substring(0, estimatedSplitOnSpacePosition), span.Format);

      if (estimatedMetrics.Width <= availableWidth)
      {
        // We've found a split point that is less than the available width!
        while (estimatedMetrics.Width < availableWidth)
        {
          if (estimatedSplitOnSpacePosition >= localString.Length)
            break;

          // Find the next available space
          var newEstimatedPosition = GetNextPos(localString, estimatedSplitOnSpacePosition);
          var newEstimatedMetrics = _textMetricCalculator.ComputeMetrics(viewportMapping, localString.Substring(0, newEstimatedPosition), span.Format);

          if (newEstimatedMetrics.Width >= availableWidth)
            break;

          estimatedSplitOnSpacePosition = newEstimatedPosition;
          estimatedMetrics = newEstimatedMetrics;
        }

        return CreateNewSpans(viewportMapping, ref span, estimatedSplitOnSpacePosition, estimatedMetrics, true);
      }

      // The calculated position is to high, walk backwards until you find a valid split point
      var lastPos = estimatedSplitOnSpacePosition;
      while (estimatedMetrics.Width > availableWidth)
      {
        // Each step measures the prefix ending at the previous space; -1 means there is no earlier
        // space, and the search gives up.
        var priorPos = GetPriorPos(localString, lastPos);
        if (priorPos == -1)
          break;
        var priorMetrics = _textMetricCalculator.ComputeMetrics(viewportMapping, localString.Substring(0, priorPos), span.Format);
        if (priorMetrics.Width <= availableWidth)
        {
          return CreateNewSpans(viewportMapping, ref span, priorPos, priorMetrics, true);
        }
        lastPos = priorPos;
      }

      // We didn't find a split point
      return null;
    }

    /// <summary>
    /// Cuts span at splitPos. The front keeps the original height and descent and takes the given
    /// width. The remainder is re-measured, keeps the carriage-return flag, and starts one past
    /// splitPos when onSpace. Example: "ab cd" split at 2 on a space gives "ab" and "cd".
    /// </summary>
    private TextWithMetrics CreateNewSpans(IViewportMapping viewportMapping, ref TextWithMetrics span, int splitPos, TextDimension textDimension, bool onSpace)
    {
      var front = new TextWithMetrics
      {
        Format = span.Format,
        Text = span.Text.Substring(0, splitPos),
        Width = textDimension.Width,
        Height = span.Height,
        Descent = span.Descent,
        EndsWithCarriageReturn = false,
      };


      // Adding 1 for spaces
      var backPos = splitPos + (onSpace ? 1 : 0);
      // Keeps a split at the very end from indexing past the text, which leaves an empty
      // remainder.
      if (backPos > span.Text.Length)
      {
        backPos = span.Text.Length;
      }
      var backString = span.Text.Substring(backPos);
      textDimension = _textMetricCalculator.ComputeMetrics(viewportMapping, backString, span.Format);

      span = new TextWithMetrics
      {
        Format = span.Format,
        Text = backString,
        Width = textDimension.Width,
        Height = span.Height,
        Descent = span.Descent,
        EndsWithCarriageReturn = span.EndsWithCarriageReturn
      };

      return front;
    }

    /// <summary>
    /// Finds the last space strictly before pos, or -1 when pos is below 1 or there is no such
    /// space. For example, "ab cd ef" with pos 5 searches from index 4 downward and returns 2.
    /// </summary>
    private static int GetPriorPos(string text, int pos)
    {
      if (pos < 1)
      {
        return -1;
      }

      return text.LastIndexOf(" ", pos - 1, StringComparison.Ordinal);
    }

    /// <summary>
    /// Finds the first space strictly after pos, or the text length when there is none, so the
    /// forward walk ends at the whole string. For example, "ab cd ef" from 2 gives 5, and from 5
    /// gives 8.
    /// </summary>
    private static int GetNextPos(string text, int pos)
    {
      var spacePos = -1;
      if (pos < text.Length)
      {
        spacePos = text.IndexOf(" ", pos + 1, StringComparison.Ordinal);
      }

      if (spacePos == -1)
      {
        spacePos = text.Length;
      }
      return spacePos;
    }

    /// <summary>
    /// Prefers the last space before index estimatedCharacters, then the first space at or after
    /// it, then the text length. Example: "hello world foo" with 8 gives 5; with 3 there is no
    /// earlier space, and the search forward also gives 5.
    /// </summary>
    private static int GetEstimatedPositionOnSpace(string text, int estimatedCharacters)
    {
      if (estimatedCharacters < 0)
      {
        estimatedCharacters = 0;   
      }

      int position = -1;
      if (estimatedCharacters >= 1)
      {
        position = text.LastIndexOf(" ", estimatedCharacters - 1, StringComparison.Ordinal);
      }

      if (position == -1)
      {
        position = text.IndexOf(" ", estimatedCharacters, StringComparison.Ordinal);

        return position == -1 ? text.Length : position;
      }

      return position;
    }

    /// <summary>
    /// Breaks mid-word at the longest character prefix that fits. When even one character is too
    /// wide, a single character is taken so that the split makes progress.
    /// </summary>
    private TextWithMetrics SplitSpanForce(IViewportMapping viewportMapping, ref TextWithMetrics span, Dimension availableWidth, int estimatedCharacters)
    {
      // The starting guess is clamped into 1..length so that it takes at least one character when
      // there is one. For example, an estimate of 0 on "abc" starts at 1, and an estimate of 10
      // starts at 3.
      var localString = span.Text;

      // Estimate split position
      // Compute measurements of the split position
      var estimatedSplitPosition = Math.Min(Math.Max(estimatedCharacters, 1), localString.Length);
      var estimatedMetrics = _textMetricCalculator.ComputeMetrics(viewportMapping, localString.Substring(0, estimatedSplitPosition), span.Format);

      // Estimate is less than available width
      // Walk forward until find the split position is too big
      if (estimatedMetrics.Width <= availableWidth)
      {
        while(estimatedMetrics.Width < availableWidth)
        {
          if (estimatedSplitPosition >= localString.Length)
            break;

          var forwardMetrics = _textMetricCalculator.ComputeMetrics(viewportMapping, localString.Substring(0, estimatedSplitPosition + 1), span.Format);
          if(forwardMetrics.Width > availableWidth)
            break;
          estimatedSplitPosition++;

          estimatedMetrics = forwardMetrics;
        }

        return CreateNewSpans(viewportMapping, ref span, estimatedSplitPosition, estimatedMetrics, false);
      }

      // It's too big - find the next spot
      // Walk back until the position isn't too big
      while (estimatedMetrics.Width > availableWidth)
      {
        if(estimatedSplitPosition <= 1)
          break;
        estimatedSplitPosition--;
        estimatedMetrics = _textMetricCalculator.ComputeMetrics(viewportMapping, localString.Substring(0, estimatedSplitPosition), span.Format);
      }

      return CreateNewSpans(viewportMapping, ref span, estimatedSplitPosition, estimatedMetrics, false);
    }

    /// <summary>
    /// Scales the ratio of available width to font size by 2.5, with both values in twips. For
    /// example, a 200-twip font in 1440 twips gives (int)(2.5 * 1440 / 200) = 18 characters.
    /// </summary>
    private static int GetEstimatedNumberOfCharacters(Dimension fontSize, Dimension availableWidth)
    {
      var txtWidth = fontSize.Twips;
      var areaWidth = availableWidth.Twips;
      return (int)(2.5 * areaWidth / txtWidth);
    }

    /// <summary>
    /// Scans right to left for runs of spaces and tries the prefix that ends just before each run,
    /// taking the first one strictly narrower than the width; the whole run of spaces is dropped
    /// from the remainder. Example: "ab  cd" gives front "ab" and remainder "cd". Index 0 is never
    /// checked as a space.
    /// </summary>
    private TextWithMetrics OriginalSplitSpan(IViewportMapping viewportMapping, ref TextWithMetrics span, Dimension availableWidth, bool forceSplit)
    {
      var space = span.Text.Length;
      var inSpace = false;
      var lastEndSpace = 0;
      var frontMetrics = TextDimension.Zero;

      // Outer loop: find the end of the last group of spaces
      while (space > 1)
      {
        if(span.Text[space-1] == ' ')
        {
          // We're in a space - if this is the first entry then record it
          if(!inSpace)
          {
            lastEndSpace = space;
            inSpace = true;
          }
        }
        else
        {
          // We're not in a space - if we previously were then we need to attempt to split
          if (inSpace)
          {
            // Compute the front metrics
            frontMetrics = _textMetricCalculator.ComputeMetrics(viewportMapping, span.Text.Substring(0, space), span.Format);

            // The front fits into the available width
            if (frontMetrics.Width < availableWidth)
            {
              var front = new TextWithMetrics
                {
                  Format = span.Format,
                  Text = span.Text.Substring(0, space),
                  Width = frontMetrics.Width,
                  Height = span.Height,
                  Descent = span.Descent,
                  EndsWithCarriageReturn = false,
                };

              // Compute the metrics of from after the end of the last space group to the end
              var backMetrics = _textMetricCalculator.ComputeMetrics(viewportMapping, span.Text.Substring(lastEndSpace), span.Format);
              span = new TextWithMetrics
                {
                  Format = span.Format,
                  Text = span.Text.Substring(lastEndSpace),
                  Width = backMetrics.Width,
                  Height = span.Height,
                  Descent = span.Descent,
                  EndsWithCarriageReturn = span.EndsWithCarriageReturn
                };

              return front;
            }

            inSpace = false;
          }
        }

        space -= 1;
      }

      // If we're not forcing a split then we can give up now
      if(!forceSplit)
      {
        return null;
      }

      // Split at the last character
      space = span.Text.Length - 1;
      // Forced fallback: tries ever shorter prefixes and takes the first one strictly under the
      // width, or a single character when only that is left. Spans of length 0 or 1 yield null.
      while(space > 0)
      {
        frontMetrics = _textMetricCalculator.ComputeMetrics(viewportMapping, span.Text.Substring(0, space), span.Format);

        if (frontMetrics.Width < availableWidth || space == 1)
        {
          var front = new TextWithMetrics
            {
              Format = span.Format,
              Text = span.Text.Substring(0, space),
              Width = frontMetrics.Width,
              Height = span.Height,
              Descent = span.Descent,
              EndsWithCarriageReturn = false,
            };

          var backMetrics = _textMetricCalculator.ComputeMetrics(viewportMapping, span.Text.Substring(space), span.Format);
          span = new TextWithMetrics
            {
              Format = span.Format,
              Text = span.Text.Substring(space),
              Width = backMetrics.Width,
              Height = span.Height,
              Descent = span.Descent,
              EndsWithCarriageReturn = span.EndsWithCarriageReturn
            };

          return front;
        }
        space -= 1;
      }

      return null;
    }
    /// <summary>
    /// Returns the offset of text of textWidth inside boundingWidth; centerPoint is measured from
    /// the bounding left edge. With OCR alignment only Right moves the text, flush with no margin,
    /// and every other value gives zero. Otherwise Left and Right keep the one-point
    /// _horizontalMargin, Center and CenterAcrossCells put the middle of the text on centerPoint,
    /// and General must already be resolved. Example: width 100, text 40 and centerPoint 50 give 30
    /// for Center.
    /// </summary>
    private static Dimension ComputeHorizontalOffset(Dimension textWidth, Dimension boundingWidth, Dimension centerPoint, HorizontalAlignment horizontalAlignment, bool ocrAlignment)
    {
      Dimension dimension;
      if (ocrAlignment)
      {
        switch (horizontalAlignment)
        {
        case HorizontalAlignment.Left:
          dimension = Dimension.Zero;
          break;
        case HorizontalAlignment.Right:
          dimension = boundingWidth - textWidth;
          break;
        case HorizontalAlignment.Center:
        case HorizontalAlignment.CenterAcrossCells:
        case HorizontalAlignment.General:
        default:
          dimension = Dimension.Zero;
          break;
        }
      }
      else
      {
        switch (horizontalAlignment)
        {
        case HorizontalAlignment.Left:
          dimension = _horizontalMargin;
          break;
        case HorizontalAlignment.Center:
        case HorizontalAlignment.CenterAcrossCells:
          dimension = centerPoint - (textWidth / 2);
          break;
        case HorizontalAlignment.General:
          throw new ArgumentOutOfRangeException("horizontalAlignment", "Should have 'resolved' General horizontal alignment before this point");
        case HorizontalAlignment.Right:
          dimension = boundingWidth - textWidth - _horizontalMargin;
          break;
        default:
          throw new ArgumentOutOfRangeException("horizontalAlignment");
        }
      }
      return dimension;
    }

    /// <summary>
    /// Top and Bottom keep a one-unit WPF inset, Center splits the spare height evenly, and any
    /// other value throws.
    /// </summary>
    private static Dimension ComputeVerticalOffset(Dimension textHeight, Dimension boundingHeight, VerticalAlignment verticalAlignment, bool ocrAlignment)
    {
      switch (verticalAlignment)
      {
      case VerticalAlignment.Top:
        return Dimension.FromWpf(1);
      case VerticalAlignment.Center:
        return (boundingHeight / 2) - (textHeight / 2);
      case VerticalAlignment.Bottom:
        return boundingHeight - textHeight - Dimension.FromWpf(1);
      default:
        throw new ArgumentOutOfRangeException("verticalAlignment");
      }
    }

    /// <summary>
    /// _horizontalMargin is the inset used by non-OCR Left and Right alignment.
    /// </summary>
    private static readonly Dimension
      _verticalMargin = Dimension.FromPoints(3),
      _horizontalMargin = Dimension.FromPoints(1);

    /// <summary>
    /// Public entry point: lays out the text, then clips to AltModelTextRect for CenterAcrossCells
    /// text and to ModelTextRect otherwise.
    /// </summary>
    public LayedOutTextBlock LayoutTextBlock(
      IViewportMapping viewportMapping,
      bool useBaseline,
      ILayedOutText text)
    {
      var toReturn = LayoutTextBlock(viewportMapping, text, useBaseline);

      toReturn.ClippingRect = text.HorizontalAlignment == HorizontalAlignment.CenterAcrossCells
                                  ? text.AltModelTextRect
                                  : text.ModelTextRect;
      return toReturn;
    }

    /// <summary>
    /// Measures and wraps against ModelTextRect.Width only when BlockWithMetrics is null, then
    /// stores the block there. A non-null cached block is reused as it is, without re-measuring for
    /// changed text or width.
    /// </summary>
    private LayedOutTextBlock LayoutTextBlock(
      IViewportMapping viewportMapping,
      ILayedOutText text,
      bool useBaseline)
    {
      TextBlockWithMetrics textBlock;
      if (text.BlockWithMetrics != null)
      {
        textBlock = text.BlockWithMetrics;
      } else
      {
        textBlock = CreateTextBlockWithMetrics(viewportMapping, text.FormattedText.Text, text.FormattedText.Formatting, text.FormattedText.FormattingActions, text.WordWrap, text.OcrAlignment, text.ModelTextRect.Width);
        text.BlockWithMetrics = textBlock;
      }
      return LayoutTextBlock(
        textBlock,
        text.HorizontalAlignment,
        text.VerticalAlignment,
        text.OcrAlignment,
        text.ModelTextRect,
        text.ModelTextHorizontalCenter,
        useBaseline,
        text.ModelDimensions);
    }

    /// <summary>
    /// Places each chunk: the block is aligned in the bounding rect, each line is aligned within
    /// the block width, and chunks follow left to right at their measured widths. Lines stack by
    /// adding each line's height. Within a line a chunk is centred vertically using its font size,
    /// or its own height for families containing "bar code". useBaseline moves the draw point down
    /// by the line height. The block must hold at least one line, because First throws otherwise.
    /// </summary>
    private static LayedOutTextBlock LayoutTextBlock(
      TextBlockWithMetrics textBlock,
      HorizontalAlignment horizontalAlignment,
      VerticalAlignment verticalAlignment,
      bool ocrAlignment,
      RectDimension boundingRect,
      Dimension horizontalCenter,
      bool useBaseline,
      RectDimension cellRect)
    {
      var layedOutTextBlock = new LayedOutTextBlock();
      var localBoundingRect = boundingRect;
      // A fill marker on the first line switches to left alignment and, when cellRect is given,
      // lays the text out against the whole cell rect instead of the text rect.
      if (textBlock.Lines.First().Chunks.SingleOrDefault(x => x is FilledEmptyText) != null)
      {
        horizontalAlignment = HorizontalAlignment.Left;
        if (cellRect != null)
        {
          localBoundingRect = cellRect;
        }
      }
      var left = localBoundingRect.Left + ComputeHorizontalOffset(textBlock.Width, localBoundingRect.Width, horizontalCenter - localBoundingRect.Left, horizontalAlignment, ocrAlignment);
      var top = localBoundingRect.Top + ComputeVerticalOffset(textBlock.Height, localBoundingRect.Height, verticalAlignment, ocrAlignment);
      var chunkHeights = Dimension.Zero;
      var followsLastLine = false;
      var followsManualReposition = false;
      foreach (var line in textBlock.Lines)
      {
        var layedOutLine = new LayedOutTextLine();
        // Only the first line has FollowsLastLine set to false; likewise, FollowsLastChunk is
        // false only for the first drawn chunk of each line.
        layedOutLine.FollowsLastLine = followsLastLine;
        followsLastLine = true;
        var left2 = ComputeHorizontalOffset(line.Width, textBlock.Width, horizontalCenter - left, horizontalAlignment, ocrAlignment);
        var chunksWidth = Dimension.Zero;
        var chunkBaselines2 = Dimension.Zero;
        var followsLastChunk = false;
        foreach (var chunk in line.Chunks)
        {
          var left3 = left + left2 + chunksWidth;
          var dim = chunk.Format.Family.ContainsIgnoreCase("bar code") ? chunk.Height : chunk.Format.Size;
          var top2 = top + chunkHeights + chunkBaselines2 + ((line.Height - dim) / 2);
          // No chunk is drawn at the marker. Offsets are recomputed for Right alignment so the
          // following chunks move right, and that alignment stays in effect for later lines. The
          // next drawn chunk is flagged FollowsManualReposition.
          if (chunk is FilledEmptyText)
          {
            horizontalAlignment = HorizontalAlignment.Right;
            left = localBoundingRect.Left + ComputeHorizontalOffset(textBlock.Width, localBoundingRect.Width, horizontalCenter - localBoundingRect.Left, horizontalAlignment, ocrAlignment);
            left2 = ComputeHorizontalOffset(line.Width, textBlock.Width, horizontalCenter - left, horizontalAlignment, ocrAlignment);
            followsManualReposition = true;
          }
          else
          {
            var layedOutTextChunk = new LayedOutTextChunk
              {
                Format = chunk.Format,
                Text = chunk.Text,
                DrawPos = new Sollavo.Core.Layout.PointDimension
                  {
                    X = left3,
                    Y = top2 + (useBaseline ? line.Height : Dimension.Zero)
                  },
                BoundingRect = new Sollavo.Core.Layout.RectDimension
                  {
                    Left = left3,
                    Top = top2,
                    Width = chunk.Width,
                    Height = chunk.Height
                  },
                FollowsLastChunk = followsLastChunk,
                FollowsManualReposition = followsManualReposition
              };
            followsManualReposition = false;
            layedOutLine.Add(layedOutTextChunk);
            chunksWidth += chunk.Width;
            followsLastChunk = true;
          }
        }
        chunkHeights += line.Height;
        layedOutTextBlock.Add(layedOutLine);
      }
      return layedOutTextBlock;
    }
  }
}
