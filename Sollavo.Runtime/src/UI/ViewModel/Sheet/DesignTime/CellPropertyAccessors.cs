/*
 * Static getter and commit pairs for a design-mode property view, each taking the SheetViewModel
 * and reading or writing one property of the current selection. Values come from three places on
 * the sheet: SelectedActiveModelElement holds the raw, entered and calculated values;
 * SelectedActiveModelCell holds the formula, override flag, metadata and calc node;
 * SelectedCellPresentation holds formatting, lock state, tab order and the bound cell id. When the
 * needed source is null, getters return a placeholder string or a neutral default instead of
 * failing. Text-format setters apply a delta to the presentation and then re-format any existing
 * formatted text, and metadata goes through one generic reader and one writer keyed by
 * MetadataKey.
 */
using System;
using System.Windows.Media;
using Sollavo.Core;
using Sollavo.Core.Matrix;
using Sollavo.Core.Metadata;
using Sollavo.Core.Values;
using Sollavo.Runtime.Calculation.Formatting;
using Sollavo.Runtime.Calculation.Values;
using Sollavo.Runtime.Presentation;
using Sollavo.Runtime.Presentation.Delta;
using Sollavo.Runtime.Structure.Forms;
using Sollavo.Runtime.Structure.Forms.Client;
using Sollavo.Runtime.UniformIds;

namespace Sollavo.Runtime.UI.ViewModel.Sheet.DesignTime
{
    /// <summary>
    /// Provides access to cell properties for display and potential modification in design mode.
    /// </summary>
    internal static class CellPropertyAccessors
    {
        /// <summary>
        /// Placeholder shown in place of a value when no model element is selected; NoCell and
        /// NoCalcNode below play the same role for a missing model cell or calc node.
        /// </summary>
        private const string NoElement = "<NO ELEMENT>";

        private const string NoCell = "<NO CELL>";

        private const string NoCalcNode = "<No calc node>";

        /// <summary>
        /// Yields one of four results: NoCell with no model cell selected, an empty string for a
        /// cell that is not a table, "&lt;ValueArray&gt;?" for a table whose variant is not a cell
        /// data array, or else the array's container id, with "&lt;Not Set&gt;" when that id is
        /// null.
        /// </summary>
        public static String GetArraySource(SheetViewModel sheet)
        {
            if (sheet.SelectedActiveModelCell == null) return NoCell;
            if (!sheet.SelectedActiveModelCell.Value.IsTable) return string.Empty;

            var val = sheet.SelectedActiveModelCell.Value.AsVariant;
            if (!val.IsCellDataArray()) return "<ValueArray>?";

            // Reached only after IsCellDataArray succeeded on the same variant, so this typed read
            // follows that check.
            var valueArray = val.ActualValue<Runtime.Calculation.Values.Arrays.ICellDataArray>();

            return valueArray.ContainerUniformId?.ToCanonicalString() ?? "<Not Set>";
        }

        public static bool CommitArraySource(SheetViewModel arg1, String arg2)
        {
            return false;
        }

        /// <summary>
        /// Reads the view's selection rather than the model cell, so a position is reported even
        /// when no model cell is bound; both a null active cell and a null id give the same text.
        /// </summary>
        public static String GetViewPosition(SheetViewModel sheet)
        {
            if (sheet.Selection.ActiveCell == null) return "<Nothing Selected>";
            if (sheet.Selection.ActiveCell.UniformId == null) return "<Nothing Selected>";
            return sheet.Selection.ActiveCell.UniformId.ToCanonicalString();
        }

        public static bool CommitViewPosition(SheetViewModel arg1, String arg2)
        {
            return false;
        }

        /// <summary>
        /// Writes the text into the element's Value and returns false only when no element is
        /// selected.
        /// </summary>
        public static bool CommitValue(SheetViewModel sheet, String text)
        {
            if (sheet.SelectedActiveModelElement == null) return false;

            sheet.SelectedActiveModelElement.Value = text;
            return true;
        }

        public static String GetValue(SheetViewModel sheet)
        {
            if (sheet.SelectedActiveModelElement == null) return NoElement;

            return sheet.SelectedActiveModelElement.Value.AsString;
        }

        public static String GetCalculatedValue(SheetViewModel sheet)
        {
            if (sheet.SelectedActiveModelElement == null) return NoElement;
            return sheet.SelectedActiveModelElement.CalculatedValue.AsString;
        }

        public static bool CommitCalculatedValue(SheetViewModel sheet, String text)
        {
            return false;
        }

        /// <summary>
        /// Dates are shown through ToShortDateString, which follows the current culture; every
        /// other entered value is shown through AsString.
        /// </summary>
        public static String GetEnteredValue(SheetViewModel sheet)
        {
            if (sheet.SelectedActiveModelElement == null) return NoElement;

            if (sheet.SelectedActiveModelElement.EnteredValue.IsDateTime) return sheet.SelectedActiveModelElement.EnteredValue.AsDateTime.ToShortDateString();
            return sheet.SelectedActiveModelElement.EnteredValue.AsString;
        }

        /// <summary>
        /// Writes to Value exactly as CommitValue does; EnteredValue itself is never assigned here.
        /// </summary>
        public static bool CommitEnteredValue(SheetViewModel sheet, String text)
        {
            if (sheet.SelectedActiveModelElement == null) return false;

            sheet.SelectedActiveModelElement.Value = text;
            return true;
        }

        public static String GetFormula(SheetViewModel sheet)
        {
            if (sheet.SelectedActiveModelCell == null) return NoCell;

            return sheet.SelectedActiveModelCell.Formula;
        }

        public static bool CommitFormula(SheetViewModel sheet, String text)
        {
            if (sheet.SelectedActiveModelCell == null) return false;

            sheet.SelectedActiveModelCell.Formula = text;
            return true;
        }

        /// <summary>
        /// Passes true to GetFormattedText so the formatted text is created when the cell has none,
        /// then refreshes the sheet with false; unlike most accessors, a null presentation is not
        /// checked first.
        /// </summary>
        public static bool CommitFormattedText(SheetViewModel sheet, String text)
        {
            sheet.SelectedCellPresentation.GetFormattedText(true).Text = text;

            sheet.Refresh(false);
            return true;
        }

        public static bool CommitBindingId(SheetViewModel sheet, String arg2)
        {
            return false;
        }

        public static String GetBoundCellIdText(SheetViewModel sheet)
        {
            if (sheet.SelectedCellPresentation == null) return string.Empty;
            if (sheet.SelectedCellPresentation.BoundCellId == null) return string.Empty;

            return sheet.SelectedCellPresentation.BoundCellId.ToCanonicalString();
        }

        public static bool GetIsOverridden(SheetViewModel sheet)
        {
            if (sheet == null) return false;
            if (sheet.SelectedActiveModelCell == null) return false;

            return  sheet.SelectedActiveModelCell.IsOverridden;
        }

        /// <summary>
        /// Resolves the presentation's bound cell id through CalcModelAdaptor, and returns an empty
        /// string when there is no presentation, no bound id, no resolved cell or no binding name.
        /// </summary>
        public static String GetPrimaryName(SheetViewModel sheet)
        {
            if (sheet.SelectedCellPresentation != null && sheet.SelectedCellPresentation.BoundCellId != null)
            {
                sheet.CalcModelAdaptor.ResolveActiveModelCell(sheet.SelectedCellPresentation.BoundCellId, out ICell cell);
                if (cell != null && cell.DataBindingName != null)
                {
                    return cell.DataBindingName.ToCanonicalString();
                }
            }

            return string.Empty;
        }

        public static String GetFormattedText(SheetViewModel sheet)
        {
            if (sheet.SelectedCellPresentation != null)
            {
                // Passes false so that reading never creates formatted text; a cell without one
                // yields an empty string.
                var formattedText = sheet.SelectedCellPresentation.GetFormattedText(createIfNotFound: false);
                if (formattedText != null)
                {
                    return formattedText.Text;
                }
            }

            return string.Empty;
        }

        /// <summary>
        /// Resolves the bound cell, asks the form two levels up to create a named reference to the
        /// cell's UniformId under the given text, then makes it the cell's primary name. Returns
        /// false when there is no bound id or the id does not resolve to a cell.
        /// </summary>
        public static bool CommitPrimaryName(SheetViewModel sheet, String text)
        {
            if (sheet.SelectedCellPresentation.BoundCellId != null)
            {
                sheet.CalcModelAdaptor.ResolveActiveModelCell(sheet.SelectedCellPresentation.BoundCellId, out ICell cell);
                if (cell != null)
                {
                    // Form > Sheet > Cell
                    var parentForm = cell.Parent.Parent;

                    // The name is created on the form, not on the sheet, and points at the cell by
                    // its UniformId.
                    var namedRef = parentForm.CreateNamedMatrixCellReference(text, cell.UniformId);
                    cell.SetPrimaryNamedReference(namedRef);
                    return true;
                }
            }
            
            return false;
        }

        /// <summary>
        /// With no presentation selected, this and the simple getters below fall back to neutral
        /// values: Normal lock state, tab order 0, group 0, not watched, Standard type.
        /// </summary>
        public static CellPresentationLockState GetLockState(SheetViewModel sheet)
        {
            if (sheet.SelectedCellPresentation != null)
                return sheet.SelectedCellPresentation.LockState;

            return CellPresentationLockState.Normal;
        }

        public static int GetTabOrder(SheetViewModel sheet)
        {
            if (sheet.SelectedCellPresentation != null)
                return sheet.SelectedCellPresentation.TabOrder;

            return 0;
        }

        public static int GetPresentationGroupId(SheetViewModel sheet)
        {
            if (sheet.SelectedCellPresentation != null)
                return sheet.SelectedCellPresentation.PresentationGroupId;

            return 0;
        }

        public static bool GetIsWatched(SheetViewModel sheet)
        {
            if (sheet.SelectedCellPresentation != null)
                return sheet.SelectedCellPresentation.Watched;

            return false;
        }

        public static CellPresentationType GetPresentationType(SheetViewModel sheet)
        {
            if (sheet.SelectedCellPresentation != null)
                return sheet.SelectedCellPresentation.PresentationTypeHint;

            return CellPresentationType.Standard;
        }

        /// <summary>
        /// Both the presentation and its CellFormat must be present; a missing one gives false.
        /// </summary>
        public static bool GetOcrAlignment(SheetViewModel sheet)
        {
            if (sheet.SelectedCellPresentation != null)
            {
                if (sheet.SelectedCellPresentation.CellFormat != null)
                    return sheet.SelectedCellPresentation.CellFormat.OcrAlignment;
            }
            return false;
        }

        /// <summary>
        /// Applies a cell-format delta carrying only OcrAlignment, then re-formats any existing
        /// formatted text across its whole range from the presentation's TextFormat before applying
        /// a text delta with no field set. Always returns true.
        /// </summary>
        public static bool SetOcrAlignment(SheetViewModel sheet, bool ocrAligned)
        {
            var cellDelta = new CellFormatDelta();
            cellDelta.OcrAlignment = ocrAligned;
            sheet.SelectedCellPresentation.ApplyCellFormat(cellDelta);

            // Passes false so that formatted text is not created just to re-format it.
            var formattedText = sheet.SelectedCellPresentation.GetFormattedText(false);
            if (formattedText != null)
            {
                var textDelta = new TextFormatDelta();
                formattedText.Formatting.ApplyFormat(0, formattedText.Formatting.End, sheet.SelectedCellPresentation.TextFormat);
                sheet.SelectedCellPresentation.ApplyTextFormat(textDelta);
            }
            return true;
        }

        public static ValueFormatType GetValueFormatType(SheetViewModel sheet)
        {
            if (sheet.SelectedCellPresentation != null)
                return sheet.SelectedCellPresentation.ValueFormat.ValueFormatType;

            return ValueFormatType.None;
        }

        public static string GetValueFormat(SheetViewModel sheet)
        {
            if (sheet.SelectedCellPresentation != null)
                return sheet.SelectedCellPresentation.ValueFormat.Format;

            return string.Empty;
        }

        /// <summary>
        /// Only ValueFormatType is given a value in the delta; SetValueFormat below does the same
        /// for Format alone.
        /// </summary>
        public static bool SetValueFormatType(SheetViewModel sheet, ValueFormatType formatType)
        {
            var formatDelta = new ValueFormatDelta();
            formatDelta.ValueFormatType = Optional.Create(formatType);
            sheet.SelectedCellPresentation.ApplyValueFormat(formatDelta);
            return true;
        }

        public static bool SetValueFormat(SheetViewModel sheet, string valueFormat)
        {
            var formatDelta = new ValueFormatDelta();
            formatDelta.Format = Optional.Create(valueFormat);
            sheet.SelectedCellPresentation.ApplyValueFormat(formatDelta);
            return true;
        }

        public static string GetTextFormatFamily(SheetViewModel sheet)
        {
            if (sheet.SelectedCellPresentation != null)
                return sheet.SelectedCellPresentation.TextFormat.Family;

            return string.Empty;
        }

        /// <summary>
        /// Same pattern as the other text setters: the delta is applied to the presentation first,
        /// then any formatted text is re-formatted from 0 to its End from the presentation's
        /// TextFormat, and the same delta is applied once more. The order matters because the
        /// re-format reads TextFormat as it stands after the first delta.
        /// </summary>
        public static bool SetTextFormatFamily(SheetViewModel sheet, string format)
        {
            var delta = new TextFormatDelta();
            delta.Family = Optional.Create(format);
            sheet.SelectedCellPresentation.ApplyTextFormat(delta);

            // Formatted text that does not exist is not created, so in that case only the
            // presentation's own format is changed.
            var formattedText = sheet.SelectedCellPresentation.GetFormattedText(createIfNotFound: false);
            if (formattedText != null)
            {
                // Covers the whole text, from 0 to Formatting.End, so every run gets the same
                // format. For example, a three-run text ends up with a single uniform weight after
                // SetTextWeight.
                formattedText.Formatting.ApplyFormat(0, formattedText.Formatting.End, sheet.SelectedCellPresentation.TextFormat);
                sheet.SelectedCellPresentation.ApplyTextFormat(delta);
            }
            return true;
        }

        public static int GetTextWeight(SheetViewModel sheet)
        {
            if (sheet.SelectedCellPresentation != null)
                return sheet.SelectedCellPresentation.TextFormat.Weight;

            return 0;
        }

        public static bool SetTextWeight(SheetViewModel sheet, int weight)
        {
            var delta = new TextFormatDelta();
            delta.Weight = Optional.Create(weight);
            sheet.SelectedCellPresentation.ApplyTextFormat(delta);

            var formattedText = sheet.SelectedCellPresentation.GetFormattedText(createIfNotFound: false);
            if (formattedText != null)
            {
                formattedText.Formatting.ApplyFormat(0, formattedText.Formatting.End, sheet.SelectedCellPresentation.TextFormat);
                sheet.SelectedCellPresentation.ApplyTextFormat(delta);
            }
            return true;
        }

        public static bool GetTextItalic(SheetViewModel sheet)
        {
            if (sheet.SelectedCellPresentation != null)
                return sheet.SelectedCellPresentation.TextFormat.Italic;

            return false;
        }

        public static bool SetTextItalic(SheetViewModel sheet, bool italic)
        {
            var delta = new TextFormatDelta();
            delta.Italic = Optional.Create(italic);
            sheet.SelectedCellPresentation.ApplyTextFormat(delta);

            var formattedText = sheet.SelectedCellPresentation.GetFormattedText(createIfNotFound: false);
            if (formattedText != null)
            {
                formattedText.Formatting.ApplyFormat(0, formattedText.Formatting.End, sheet.SelectedCellPresentation.TextFormat);
                sheet.SelectedCellPresentation.ApplyTextFormat(delta);
            }
            return true;
        }
        
        public static int GetTextSize(SheetViewModel sheet)
        {
            if (sheet.SelectedCellPresentation != null)
                return sheet.SelectedCellPresentation.TextFormat.Size.Points;

            return 0;
        }

        public static bool SetTextSize(SheetViewModel sheet, int size)
        {
            var delta = new TextFormatDelta();
            delta.Size = Optional.Create(Sollavo.Core.Layout.Dimension.FromPoints(size));
            sheet.SelectedCellPresentation.ApplyTextFormat(delta);
            
            var formattedText = sheet.SelectedCellPresentation.GetFormattedText(createIfNotFound: false);
            if (formattedText != null)
            {
                formattedText.Formatting.ApplyFormat(0, formattedText.Formatting.End, sheet.SelectedCellPresentation.TextFormat);
                sheet.SelectedCellPresentation.ApplyTextFormat(delta);
            }
            return true;
        }

        public static int GetTextStretch(SheetViewModel sheet)
        {
            if (sheet.SelectedCellPresentation != null)
                return sheet.SelectedCellPresentation.TextFormat.Stretch;

            return 0;
        }

        public static bool SetTextStretch(SheetViewModel sheet, int stretch)
        {
            var delta = new TextFormatDelta();
            delta.Stretch = Optional.Create(stretch);
            sheet.SelectedCellPresentation.ApplyTextFormat(delta);

            var formattedText = sheet.SelectedCellPresentation.GetFormattedText(createIfNotFound: false);
            if (formattedText != null)
            {
                formattedText.Formatting.ApplyFormat(0, formattedText.Formatting.End, sheet.SelectedCellPresentation.TextFormat);
                sheet.SelectedCellPresentation.ApplyTextFormat(delta);
            }
            return true;
        }

        /// <summary>
        /// Transparent is the fallback with no presentation, while the pattern colours below fall
        /// back to White.
        /// </summary>
        public static System.Windows.Media.Color GetTextColor(SheetViewModel sheet)
        {
            if (sheet.SelectedCellPresentation != null)
                return sheet.SelectedCellPresentation.TextFormat.TextColor.ToWindowsMediaColor();

            return System.Windows.Media.Colors.Transparent;
        }

        public static string GetValidationPartialName(SheetViewModel sheet)
        {
            return GetMetadataValueAsString(sheet, StandardRuntimeMetadata.PartialInputValidator);
        }

        public static string GetValidationFullName(SheetViewModel sheet)
        {
            return GetMetadataValueAsString(sheet, StandardRuntimeMetadata.InputValidator);
        }

        public static string GetValidationFilterChars(SheetViewModel sheet)
        {
            return GetMetadataValueAsString(sheet, StandardRuntimeMetadata.FilterChars);
        }

        /// <summary>
        /// The default is 0 when no cell is selected or the cell has no MaxLength entry.
        /// </summary>
        public static int GetValidationMaxLength(SheetViewModel sheet)
        {
            return GetMetadataValue(sheet, StandardRuntimeMetadata.MaxLength, x => x.AsInt32, 0);
        }

        public static bool GetAlwaysSaveCalcs(SheetViewModel sheet)
        {
            return GetMetadataValue(sheet, StandardRuntimeMetadata.AlwaysSaveCalcs, x => x.AsBool, false);
        }

        private static string GetMetadataValueAsString(SheetViewModel sheet, MetadataKey key)
        {
            return GetMetadataValue(sheet, key, x => x.AsString, string.Empty);
        }

        /// <summary>
        /// Returns defaultValue when no model cell is selected or the key has no value. Only when
        /// the key is present does valueGetter run on the stored variant, so for example a missing
        /// MaxLength gives 0 without calling AsInt32.
        /// </summary>
        private static T GetMetadataValue<T>(SheetViewModel sheet, MetadataKey key, Func<Variant, T> valueGetter, T defaultValue = default)
        {
            var cell = sheet.SelectedActiveModelCell;
            if (cell == null) return defaultValue;

            var metadata = cell.Metadata;

            // HasValue is checked first so that GetMetadataValue is only asked for keys that
            // exist.
            return metadata.HasValue(key)
                ? valueGetter(metadata.GetMetadataValue(key).Value)
                : defaultValue;
        }

        /// <summary>
        /// Does nothing when no model cell is selected, so the Set methods that call it still
        /// return true in that case.
        /// </summary>
        private static void SetMetadataValue(SheetViewModel sheet, MetadataKey key, Variant value)
        {
            var cell = sheet.SelectedActiveModelCell;
            if (cell == null) return;

            var metadata = cell.Metadata;
            metadata.SetValue(key, value);
        }

        /// <summary>
        /// The string argument is passed where a Variant is expected, which relies on a conversion
        /// from string to Variant; SetValidationMaxLength relies on the same for Int32.
        /// </summary>
        public static bool SetValidationFullName(SheetViewModel arg1, String arg2)
        {
            SetMetadataValue(arg1, StandardRuntimeMetadata.InputValidator, arg2);
            return true;
        }


        public static bool SetValidationPartialName(SheetViewModel arg1, String arg2)
        {
            SetMetadataValue(arg1, StandardRuntimeMetadata.PartialInputValidator, arg2);
            return true;
        }

        public static bool SetValidationMaxLength(SheetViewModel arg1, Int32 arg2)
        {
            SetMetadataValue(arg1, StandardRuntimeMetadata.MaxLength, arg2);
            return true;
        }

        public static bool SetValidationFilterChars(SheetViewModel arg1, String arg2)
        {
            SetMetadataValue(arg1, StandardRuntimeMetadata.FilterChars, arg2);
            return true;
        }

        /// <summary>
        /// Formats the element's raw Value, not its calculated value, with the presentation's
        /// ValueFormat through the sheet's formatting services. Only the element is checked for
        /// null, so the presentation must also be present.
        /// </summary>
        public static String GetFormattedValue(SheetViewModel sheet)
        {
            if (sheet.SelectedActiveModelElement == null) return NoElement;

            var formattingServices = sheet.Services.GetValueFormattingServices();
            var format = sheet.SelectedCellPresentation.ValueFormat;
            // The Variant inside the runtime value is what the formatting service receives.
            var value = sheet.SelectedActiveModelElement.Value.Variant;
            return formattingServices.FormatValue(format, value).Text;
        }

        public static Sollavo.Runtime.Presentation.HorizontalAlignment GetHorizontalAlignment(SheetViewModel sheet)
        {
            if (sheet.SelectedCellPresentation == null || sheet.SelectedCellPresentation.CellFormat == null) return Sollavo.Runtime.Presentation.HorizontalAlignment.General;

            return sheet.SelectedCellPresentation.CellFormat.HorizontalAlignment;
        }

        public static System.Windows.VerticalAlignment GetVerticalAlignment(SheetViewModel sheet)
        {
            if (sheet.SelectedCellPresentation == null || sheet.SelectedCellPresentation.CellFormat == null) return System.Windows.VerticalAlignment.Center;

            return sheet.SelectedCellPresentation.CellFormat.VerticalAlignment;
        }

        public static bool GetWordWrap(SheetViewModel sheet)
        {
            if (sheet.SelectedCellPresentation == null || sheet.SelectedCellPresentation.CellFormat == null) return false;

            return sheet.SelectedCellPresentation.CellFormat.WordWrap;
        }

        /// <summary>
        /// Presentation and CellFormat must both exist; otherwise White is returned for both
        /// pattern colours.
        /// </summary>
        public static System.Windows.Media.Color GetPatternBackgroundColor(SheetViewModel sheet)
        {
            if (sheet.SelectedCellPresentation == null || sheet.SelectedCellPresentation.CellFormat == null) return System.Windows.Media.Colors.White;

            return sheet.SelectedCellPresentation.CellFormat.PatternBackgroundColor.ToWindowsMediaColor();
        }

        public static System.Windows.Media.Color GetPatternForegroundColor(SheetViewModel sheet)
        {
            if (sheet.SelectedCellPresentation == null || sheet.SelectedCellPresentation.CellFormat == null) return System.Windows.Media.Colors.White;

            return sheet.SelectedCellPresentation.CellFormat.PatternForegroundColor.ToWindowsMediaColor();
        }

        public static CellPatternStyle GetCellPatternStyle(SheetViewModel sheet)
        {
            if (sheet.SelectedCellPresentation == null || sheet.SelectedCellPresentation.CellFormat == null) return CellPatternStyle.None;

            return sheet.SelectedCellPresentation.CellFormat.PatternStyle;
        }

        /// <summary>
        /// Works only for a MatrixCell, whose Reference.Node is handed to propertyGetter. Any other
        /// cell type, or no cell, gives NoCalcNode.
        /// </summary>
        public static string GetCalcNodeProperty<T>(SheetViewModel sheet, Func<Runtime.Calculation.CalculationNode, T> propertyGetter)
        {
            if (sheet.SelectedActiveModelCell == null) return NoCalcNode;
            if (!(sheet.SelectedActiveModelCell is Runtime.Structure.Forms.MatrixCell)) return NoCalcNode;
            var modelCell = (Runtime.Structure.Forms.MatrixCell)sheet.SelectedActiveModelCell;
            var result = propertyGetter(modelCell.Reference.Node);
            // A null result is shown as "<NULL>" and any other result through ToString; for
            // example, a getter returning 5 yields "5".
            return result != null ? result.ToString() : "<NULL>";
        }
    }
}
