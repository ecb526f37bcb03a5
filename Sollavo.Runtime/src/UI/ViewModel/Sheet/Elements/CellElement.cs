/*
 * Presents an ordinary sheet cell. It exposes the laid-out cell's formatted text and formatting
 * actions, the bound element's raw value for editing, and brushes built from the cell format's
 * pattern colours. The base class calls CellUpdateForDisplay to pick a text clip rectangle and
 * brushes, then calls BoundCellUpdated. That method re-raises change notifications for the
 * brushes, the value and the display text.
 */
namespace Sollavo.Runtime.UI.ViewModel.Sheet.Elements
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Windows;
    using System.Windows.Media;
    using Calculation.Formatting;
    using Calculation.Values;
    using Core.Layout;
    using Presentation;
    using Presentation.Layout;

    [DebuggerDisplay( "CellElement(ID:{Cell.UniformId}, Value:{DisplayValue})" )]
    public class CellElement : CellElementBase
    {
        public CellElement( SheetViewModel sheet, ILayedOutCell layedOutCell ) : base( sheet, layedOutCell )
        {
        }

        public virtual string DisplayValue
        {
            get
            {
                var matrixPresentation = LayedOutCell.CellPresentation as IMatrixCellPresentation;
                // A cell in a hidden matrix column shows nothing, unless the sheet still reports
                // its matrix position as visible.
                if ( matrixPresentation != null && matrixPresentation.Column.IsCurrentlyHidden && !Sheet.IsMatrixPosVisibile( matrixPresentation.CellPosition ) )
                {
                    return string.Empty;
                }

                if ( LayedOutCell.FormattedText == null ) 
                {
                    return string.Empty;
                }

                return LayedOutCell.FormattedText.Text;
            }
        }

        public virtual IEnumerable<FormatAction> FormattingActions 
        {
            get 
            {
                // Returns null, not an empty sequence, when there is no formatted text.
                if ( LayedOutCell.FormattedText == null )
                    return null;

                return LayedOutCell.FormattedText.FormattingActions;
            }
        }

        public virtual string Value
        {
            get
            {
                // An empty value maps to null rather than an empty string. Any other value goes
                // through the simple object converter and then ToString.
                if ( BoundElement.Value.IsEmpty )
                {
                    return null;
                }
                return BoundElement.Value.Accept( default( UnusedType ), RuntimeValueConverters.SimpleObjectConverter.ToConverter ).ToString();
            }
            set
            {
                // Writes straight to the bound element, creating a runtime value from the string.
                BoundElement.Value = RuntimeValue.Create( value );
                OnPropertyChanged( "Value" );
            }
        }

        public virtual System.Windows.Media.Brush Background 
        {
            get 
            {
                return _background;
            }
            set 
            {
                _background = value;
                // Freezing makes the brush unmodifiable, which lets WPF share it across threads. A
                // brush that cannot be frozen is kept as given; the Foreground setter follows the
                // same rule.
                if ( _background != null && _background.CanFreeze )
                {
                    _background.Freeze();
                }

                OnPropertyChanged( "Background" );
            }
        }

        public virtual System.Windows.Media.Brush Foreground 
        {
            get 
            {
                return _foreground;
            }
            set 
            {
                _foreground = value;
                if ( _foreground != null && _foreground.CanFreeze )
                {
                    _foreground.Freeze();
                }

                OnPropertyChanged( "Foreground" );
            }
        }

        public Rect TextClipRect { get; set; }

        public ILayedOutText LayedOutText
        {
            get
            {
                return LayedOutCell;
            }
        }

        /// <summary>
        /// Runs at the end of every display update as well as when the bound cell changes.
        /// </summary>
        public override void BoundCellUpdated()
        {
            base.BoundCellUpdated();
            OnPropertyChanged( "Background" );
            OnPropertyChanged( "Foreground" );
            OnPropertyChanged( "Value" );
            OnPropertyChanged( "DisplayValue" );
        }

        protected override void CellUpdateForDisplay()
        {
            // Text centred across cells is clipped to the alternative text rectangle; all other
            // text is clipped to its own text rectangle.
            if ( LayedOutCell.HorizontalAlignment == Presentation.HorizontalAlignment.CenterAcrossCells ) 
            {
                TextClipRect = LayedOutCell.AltTextRect.ToRect();
            }
            else 
            {
                TextClipRect = LayedOutCell.TextRect.ToRect();
            }

            // If there is formatted text but the text rectangle is empty, the clip falls back to
            // the whole cell area, overriding the choice above.
            if ( LayedOutCell.TextRect.IsEmpty && LayedOutCell.FormattedText != null ) 
            {
                TextClipRect = LayedOutCell.ScreenLocation.ToRect();
            }

            var fgColor = CellFormat.PatternForegroundColor;
            var bGColor = CellFormat.PatternBackgroundColor;

            // Equal pattern colours mean a solid fill: only Background is set, and Foreground
            // keeps its earlier brush.
            if (fgColor == bGColor )
            {
                Background = CellBackgroundProvider.GetBrush(bGColor.ToWindowsMediaColor());
            }
            else
            {
                // Foreground must be set first, because GetCellBackgroundBrush receives the brush
                // just stored in _foreground.
                Foreground = CellBackgroundProvider.GetBrush(fgColor.ToWindowsMediaColor());
                var background = CellBackgroundProvider.GetBrush(bGColor.ToWindowsMediaColor());
                Background = CellBackgroundProvider.GetCellBackgroundBrush(CellFormat, background, _foreground);
            }
        }

        private System.Windows.Media.Brush _background;
        private System.Windows.Media.Brush _foreground;
    }
}
