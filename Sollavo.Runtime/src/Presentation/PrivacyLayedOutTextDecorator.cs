/*
 * Wraps a laid-out text so that its layout is unchanged while the displayed string is masked
 * according to a private-data type. Every layout property reads and writes straight through to the
 * wrapped object. Only FormattedText is replaced, by a read-only text whose string is masked and
 * whose format spans come from the original. Each mask keeps the string's length, so the original
 * spans still cover the same positions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using Sollavo.Core;
using Sollavo.Core.Collections.Spans;
using Sollavo.Core.Layout;
using Sollavo.Runtime.Calculation.Formatting;
using Sollavo.Runtime.Presentation.Layout;
using Sollavo.Runtime.Presentation.Layout.Text;

namespace Sollavo.Runtime.Presentation
{
    public class PrivacyLayedOutTextDecorator
        : ILayedOutText
    {
        /// <summary>
        /// Matches every character except forward and back slashes, so "01/02/2020" becomes
        /// "XX/XX/XXXX".
        /// </summary>
        private static readonly Regex DateReplace = new Regex(@"[^/\\]", RegexOptions.None, Constants.RegexTimeout);
        private readonly ILayedOutText _decorated;
        private readonly PrivateDataType _privacyType;

        public PrivacyLayedOutTextDecorator(PrivateDataType privacyType, ILayedOutText decorated)
        {
            _privacyType = privacyType;
            // The wrapped text is required, but the privacy type is not checked; types with no
            // case below fall through to the unmasked default.
            _decorated = decorated ?? throw new ArgumentNullException(nameof(decorated));
        }
        
        
        /// <summary>
        /// A new wrapper is built on every read, so the mask follows later changes to the wrapped
        /// text.
        /// </summary>
        public IFormattedText FormattedText =>
            new PrivacyFormattedTextDecorator(DecorateText(), _decorated.FormattedText);

        public bool IsMerged { get => _decorated.IsMerged; set => _decorated.IsMerged = value; }
        public bool WordWrap { get => _decorated.WordWrap; set => _decorated.WordWrap = value; }
        public bool OcrAlignment { get => _decorated.OcrAlignment; set => _decorated.OcrAlignment = value; }
        public RectInt TextRect { get => _decorated.TextRect; set => _decorated.TextRect = value; }
        public RectInt AltTextRect { get => _decorated.AltTextRect; set => _decorated.AltTextRect = value; }
        public RectDimension ModelDimensions { get => _decorated.ModelDimensions; set => _decorated.ModelDimensions = value; }
        public RectDimension ModelTextRect { get => _decorated.ModelTextRect; set => _decorated.ModelTextRect = value; }
        public RectDimension AltModelTextRect { get => _decorated.AltModelTextRect; set => _decorated.AltModelTextRect = value; }
        public int TextHorizontalCenter { get => _decorated.TextHorizontalCenter; set => _decorated.TextHorizontalCenter = value; }
        public Dimension ModelTextHorizontalCenter { get => _decorated.ModelTextHorizontalCenter; set => _decorated.ModelTextHorizontalCenter = value; }
        public HorizontalAlignment HorizontalAlignment { get => _decorated.HorizontalAlignment; set => _decorated.HorizontalAlignment = value; }
        public System.Windows.VerticalAlignment VerticalAlignment { get => _decorated.VerticalAlignment; set => _decorated.VerticalAlignment = value; }
        public TextBlockWithMetrics BlockWithMetrics { get => _decorated.BlockWithMetrics; set => _decorated.BlockWithMetrics = value; }

        private string DecorateText()
        {
            switch (_privacyType)
            {
                case PrivateDataType.General:
                case PrivateDataType.AcctNum:
                    {
                        // Replaces every character while keeping the length; a null text gives an
                        // empty string.
                        return new string('X', _decorated.FormattedText.Text?.Length ?? 0);
                    }
                case PrivateDataType.IDNum:
                {
                    return ReplaceTin();
                }
                case PrivateDataType.Date:
                {
                    return DateReplace.Replace(_decorated.FormattedText.Text ?? "", "X");
                }
                default:
                    // Any other type shows the text unmasked.
                    return _decorated.FormattedText.Text;
                        
            }
        }

        private string ReplaceTin()
        {
            var text = _decorated.FormattedText.Text;
            
            if (text == null)
            {
                return "";
            }
            
            StringBuilder sb = new StringBuilder(text);

            // Only letters and digits are counted and masked; separators such as dashes stay
            // visible.
            var digitalCount = text.Count(ch => char.IsLetterOrDigit(ch));

            // Masks all but the last four letters or digits, but never fewer than five.
            // "123-45-6789" has 9, so 5 are masked and the result is "XXX-XX-6789". With 7, five
            // are still masked, and with 4, all of them are.
            int digitsToConvert = Math.Max(5, digitalCount - 4);

            int digitIndex = 0;
            for (int i = 0; i < sb.Length; i++)
            {
                if (char.IsLetterOrDigit(sb[i]))
                {
                    digitIndex++;
                    if (digitIndex <= digitsToConvert)
                    {
                        sb[i] = 'X';
                    }
                    
                }
            }

            return sb.ToString();
        }

        /// <summary>
        /// Holds the masked string and forwards formatting to the original text.
        /// </summary>
        private sealed class PrivacyFormattedTextDecorator : IFormattedText
        {
            private readonly string _text;
            private readonly IFormattedText _decorated;

            internal PrivacyFormattedTextDecorator(string text, IFormattedText decorated)
            {
                if (decorated == null)
                {
                    throw new ArgumentNullException(nameof(decorated));
                }
                _decorated = decorated;
                _text = text;
            }

            /// <summary>
            /// Setting throws NotSupportedException; the string is fixed when the wrapper is
            /// constructed.
            /// </summary>
            public string Text { get => _text; set => throw new NotSupportedException(); }
            public IFormatSpans<TextFormat> Formatting =>
                _decorated.Formatting;
            public IEnumerable<FormatAction> FormattingActions => 
                _decorated.FormattingActions;
        }
    }
}
