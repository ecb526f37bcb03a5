/*
 * Describes one cell presentation view model's properties to the System.ComponentModel
 * type-descriptor machinery, so a property grid can show them grouped by category. The first
 * GetProperties call builds a CellPresentationPropertyDescriptor for each entry and caches the
 * collection. Each entry pairs a getter over SheetViewModel with an optional setter or commit
 * function from CellPropertyAccessors. Every descriptor is bound to the view model given to the
 * constructor, and GetPropertyOwner reports that same view model as the owner of whatever
 * descriptor is asked about.
 */
using System;
using System.ComponentModel;
using System.Linq;

using Sollavo.Runtime.Calculation;
using Sollavo.Runtime.Calculation.Formatting;
using Sollavo.Runtime.Presentation;


namespace Sollavo.Runtime.UI.ViewModel.Sheet.DesignTime
{
    /// <summary>
    /// Describes one CellPresentationViewModel instance rather than the type in general, because
    /// every descriptor it hands out is bound to that instance.
    /// </summary>
    public class CellPresentationTypeDescriptor : CustomTypeDescriptor
    {
        /// <summary>
        /// The object each created descriptor is bound to and the owner returned for every
        /// descriptor; it is set once in the constructor and never replaced.
        /// </summary>
        private readonly CellPresentationViewModel _viewModel;
        /// <summary>
        /// Null until the first GetProperties call, then holds the built collection, which later
        /// calls return unchanged instead of rebuilding the descriptors.
        /// </summary>
        private PropertyDescriptorCollection _properties;

        /// <summary>
        /// Category names passed to the descriptors; a property grid groups properties that share a
        /// category string, so all entries using one of these constants appear together under one
        /// heading.
        /// </summary>
        private const string ValuesCategory = "Values";
        private const string IdCategory = "Id";
        private const string PresentationCategory = "Presentation";
        private const string ValueFormatCategory = "ValueFormat";
        private const string CellFormatCategory = "CellFormat";
        private const string TextFormatCategory = "TextFormat";
        private const string ValidationCategory = "Validation";
        private const string CalcNodeCategory = "Calc Node";


        /// <summary>
        /// The view model is stored as given without a null check; descriptors are created later,
        /// in GetProperties, from this stored value.
        /// </summary>
        public CellPresentationTypeDescriptor(CellPresentationViewModel viewModel)
        {
            _viewModel = viewModel;
        }


        /// <summary>
        /// The descriptor argument is ignored, so whatever descriptor is passed, the reported owner
        /// is the wrapped view model.
        /// </summary>
        public override object GetPropertyOwner(PropertyDescriptor pd)
        {
            return _viewModel;
        }


        /// <summary>
        /// Returns the same collection instance on every call after the first; because the
        /// descriptors capture _viewModel when created, they keep targeting it for the lifetime of
        /// this descriptor.
        /// </summary>
        public override PropertyDescriptorCollection GetProperties()
        {
            // The collection is built only while the field is null, so the names, categories and
            // accessor delegates below are fixed for this instance after its first call.
            if (_properties == null)
            {
                // Each element is cast to PropertyDescriptor because the elements are differing
                // CellPresentationPropertyDescriptor<T> types with no common type the array could
                // be inferred from. Entries given no setter leave it null, and Create calls
                // without a type argument infer T from the getter. In Calc Node, IsView reads
                // "True: " plus the viewed node's Id (a view on node N1 gives "True: N1") or
                // "False". ViewedBy flattens the sequences held as ViewedBy's values and joins
                // their Ids with ", ", so values [A] and [B, C] give "A, B, C", or "<None>" when
                // HasViews is false.
                var properties = new[]
                {
                    // Values
                    (PropertyDescriptor)Create<string>(
                        "Value",
                        ValuesCategory,
                        "The value of the cell.",
                        CellPropertyAccessors.GetValue,
                        CellPropertyAccessors.CommitValue),
                    (PropertyDescriptor)Create<string>(
                        "EnteredValue",
                        ValuesCategory,
                        "The value of the cell as entered by the user.",
                        CellPropertyAccessors.GetEnteredValue,
                        CellPropertyAccessors.CommitEnteredValue),
                    (PropertyDescriptor)Create<string>(
                        "CalculatedValue",
                        ValuesCategory,
                        "The value of the cell as calculated by the runtime.",
                        CellPropertyAccessors.GetCalculatedValue),
                    (PropertyDescriptor)Create<string>(
                        "Formula",
                        ValuesCategory,
                        "The Formula bound cell.",
                        CellPropertyAccessors.GetFormula,
                        CellPropertyAccessors.CommitFormula),
                    (PropertyDescriptor)Create<string>(
                        "ArraySource",
                        ValuesCategory,
                        "The Formula bound cell.",
                        CellPropertyAccessors.GetArraySource),
                    (PropertyDescriptor)Create<bool>(
                        "AlwaysSaveCalcs",
                        ValuesCategory,
                        "Whether or not the calculated value is saved always saved to the formset",
                        CellPropertyAccessors.GetAlwaysSaveCalcs),
                    (PropertyDescriptor)Create<bool>(
                        "IsOverridden",
                        ValuesCategory,
                        "Whether or not the entered value has been modified by the user or a macro",
                        CellPropertyAccessors.GetIsOverridden),

                    // Value Formatting
                    (PropertyDescriptor)Create<ValueFormatType>(
                        "ValueFormatType",
                        ValueFormatCategory,
                        "",
                        CellPropertyAccessors.GetValueFormatType,
                        CellPropertyAccessors.SetValueFormatType),
                    (PropertyDescriptor)Create<string>(
                        "Format",
                        ValueFormatCategory,
                        "",
                        CellPropertyAccessors.GetValueFormat,
                        CellPropertyAccessors.SetValueFormat),

                    // Pattern Formatting
                    (PropertyDescriptor)Create<HorizontalAlignment>(
                        "HorizontalAlignment",
                        CellFormatCategory,
                        "The HorizontalAlignment of the cell.",
                        CellPropertyAccessors.GetHorizontalAlignment),
                    (PropertyDescriptor)Create<System.Windows.VerticalAlignment>(
                        "VerticalAlignment",
                        CellFormatCategory,
                        "The VerticalAlignment of the cell.",
                        CellPropertyAccessors.GetVerticalAlignment),
                    (PropertyDescriptor)Create(
                        "WordWrap",
                        CellFormatCategory,
                        "Does the cell WordWrap text.",
                        CellPropertyAccessors.GetWordWrap),
                    (PropertyDescriptor)Create(
                        "OcrAlignment",
                        CellFormatCategory,
                        "Is the cell OCR Aligned.",
                        CellPropertyAccessors.GetOcrAlignment,
                        CellPropertyAccessors.SetOcrAlignment),
                    (PropertyDescriptor)Create(
                        "PatternBackgroundColor",
                        CellFormatCategory,
                        "The color of the cell Background.",
                        CellPropertyAccessors.GetPatternBackgroundColor),
                    (PropertyDescriptor)Create(
                        "PatternForegroundColor",
                        CellFormatCategory,
                        "The color of the cell Foreground.",
                        CellPropertyAccessors.GetPatternForegroundColor),
                    (PropertyDescriptor)Create(
                        "CellPatternStyle",
                        CellFormatCategory,
                        "The Pattern of the cell.",
                        CellPropertyAccessors.GetCellPatternStyle),

                    // Ids
                    (PropertyDescriptor)Create<string>(
                        "BindingId",
                        IdCategory,
                        "The id of the underlying cell the presentation is bound too.",
                        CellPropertyAccessors.GetBoundCellIdText),
                    (PropertyDescriptor)Create<string>(
                        "ViewPositionId",
                        IdCategory,
                        "The ViewPositionId of focused UI element.",
                        CellPropertyAccessors.GetViewPosition),
                    (PropertyDescriptor)Create<string>(
                        "PrimaryName",
                        IdCategory,
                        "The Primary name of the cell.",
                        CellPropertyAccessors.GetPrimaryName,
                        CellPropertyAccessors.CommitPrimaryName),

                    // Presentation
                    (PropertyDescriptor)Create<string>(
                        "FormattedText",
                        PresentationCategory,
                        "The presentation layer text for the location.",
                        CellPropertyAccessors.GetFormattedText,
                        CellPropertyAccessors.CommitFormattedText),
                    (PropertyDescriptor)Create<int>(
                        "TabOrder",
                        PresentationCategory,
                        "The Tab Order of the cell. Zero (0) is the default.",
                        CellPropertyAccessors.GetTabOrder),
                    (PropertyDescriptor)Create<int>(
                        "PresentationGroupId",
                        PresentationCategory,
                        "The group that this presentation is associated with.",
                        CellPropertyAccessors.GetPresentationGroupId),
                    (PropertyDescriptor)Create<CellPresentationLockState>(
                        "LockState",
                        PresentationCategory,
                        "The LockState of the cell.",
                        CellPropertyAccessors.GetLockState),
                    (PropertyDescriptor)Create<bool>(
                        "IsWatched",
                        PresentationCategory,
                        "Indicates the cell is currently being watched by the ViewModel.",
                        CellPropertyAccessors.GetIsWatched),
                    (PropertyDescriptor)Create<CellPresentationType>(
                        "PresentationType",
                        PresentationCategory,
                        "The Type of presentation control.",
                        CellPropertyAccessors.GetPresentationType),

                    // Text
                    (PropertyDescriptor)Create<string>(
                        "Family",
                        TextFormatCategory,
                        "",
                        CellPropertyAccessors.GetTextFormatFamily,
                        CellPropertyAccessors.SetTextFormatFamily),
                    (PropertyDescriptor)Create<int>(
                        "Weight",
                        TextFormatCategory,
                        "",
                        CellPropertyAccessors.GetTextWeight,
                        CellPropertyAccessors.SetTextWeight),
                    (PropertyDescriptor)Create<int>(
                        "Size",
                        TextFormatCategory,
                        "Size in points",
                        CellPropertyAccessors.GetTextSize,
                        CellPropertyAccessors.SetTextSize),
                    (PropertyDescriptor)Create<bool>(
                        "Italic",
                        TextFormatCategory,
                        "",
                        CellPropertyAccessors.GetTextItalic,
                        CellPropertyAccessors.SetTextItalic),
                    (PropertyDescriptor)Create<int>(
                        "Stretch",
                        TextFormatCategory,
                        "",
                        CellPropertyAccessors.GetTextStretch,
                        CellPropertyAccessors.SetTextStretch),
                    (PropertyDescriptor)Create(
                        "Color",
                        TextFormatCategory,
                        "",
                        CellPropertyAccessors.GetTextColor),
                    
                    // Validation
                    (PropertyDescriptor)Create<string>(
                        "PartialName",
                        ValidationCategory,
                        "",
                        CellPropertyAccessors.GetValidationPartialName,
                        CellPropertyAccessors.SetValidationPartialName),
                    (PropertyDescriptor)Create<string>(
                        "FullName",
                        ValidationCategory,
                        "",
                        CellPropertyAccessors.GetValidationFullName,
                        CellPropertyAccessors.SetValidationFullName),
                    (PropertyDescriptor)Create<int>(
                        "MaxLength",
                        ValidationCategory,
                        "",
                        CellPropertyAccessors.GetValidationMaxLength,
                        CellPropertyAccessors.SetValidationMaxLength),
                    (PropertyDescriptor)Create<string>(
                        "FilterChars",
                        ValidationCategory,
                        "",
                        CellPropertyAccessors.GetValidationFilterChars,
                        CellPropertyAccessors.SetValidationFilterChars),

                    // Calc Node
                    (PropertyDescriptor)Create<string>(
                        "NodeId",
                        CalcNodeCategory,
                        "The ID of the underlying calculation node",
                        sheet => CellPropertyAccessors.GetCalcNodeProperty(sheet, node => node.Id)),

                    (PropertyDescriptor)Create<string>(
                        "IsAlwaysCalculated",
                        CalcNodeCategory,
                        "Indicates if this node is always calculated",
                        sheet => CellPropertyAccessors.GetCalcNodeProperty(sheet, node => node.IsAlwaysCalculated)),

                    (PropertyDescriptor)Create<string>(
                        "HasStaticData",
                        CalcNodeCategory,
                        "",
                        sheet => CellPropertyAccessors.GetCalcNodeProperty(sheet, node => node.HasStaticData)),

                    (PropertyDescriptor)Create<string>(
                        "IsView",
                        CalcNodeCategory,
                        "Indicates if this node is a view upon another node",
                        sheet => CellPropertyAccessors.GetCalcNodeProperty(sheet, node => node.IsView ? "True: " + node.ViewOn.Id : "False")),

                    (PropertyDescriptor)Create<string>(
                        "ViewedBy",
                        CalcNodeCategory,
                        "The cells that this node is viewed by",
                        sheet => CellPropertyAccessors.GetCalcNodeProperty(sheet, node => node.HasViews ? string.Join(", ", node.ViewedBy.SelectMany(kvp => kvp.Value).Select(n => n.Id)) : "<None>"))
                };


                // The collection keeps the array's order, so properties come out in the sequence
                // written above unless a consumer sorts them.
                _properties = new PropertyDescriptorCollection(properties);
            }

            // The cached collection itself is returned, so every caller shares the same descriptor
            // instances.
            return _properties;
        }


        /// <summary>
        /// Factory used by every entry, so each descriptor gets the same argument order (getter
        /// before setter) and is bound to this descriptor's view model; the setter takes the sheet
        /// and the new value, returns a bool, and defaults to null when omitted.
        /// </summary>
        private CellPresentationPropertyDescriptor<T> Create<T>(string name,
                                                                string category, string description,
                                                                Func<SheetViewModel, T> getter,
                                                                Func<SheetViewModel, T, bool> setter = null)
        {
            // ViewModel is assigned through an object initializer, so it is set only after the
            // descriptor's constructor has run and is not available inside that constructor.
            return new CellPresentationPropertyDescriptor<T>(name, category, description, getter, setter) { ViewModel = _viewModel };
        }
    }
}
