/*
 * Names the print-alignment properties and, for each printable page, the form named reference
 * behind each property. PrintAlignmentValueExtractor looks up a page here, then a property, and
 * resolves the resulting name to cells. The property name decides how those cells are chosen and
 * whether values are absolute or percentages.
 */
using System.Collections.Generic;

namespace Sollavo.Runtime.Controls.UI
{
    /// <summary>
    /// The property values must match the calling member names exactly, because the extractor fills
    /// propertyName through CallerMemberName and compares it with these strings. They are const so
    /// they can serve as switch case labels.
    /// </summary>
    public static class PrintAlignmentValueExtractorConstants
    {
        /// <summary>
        /// Resolves to column 1 of the named cell's row and is read and written as an absolute
        /// value.
        /// </summary>
        public const string TopMarginPropertyName = "TopMargin";
        /// <summary>
        /// Resolves to row 1 of the named cell's column and is read and written as an absolute
        /// value.
        /// </summary>
        public const string LeftMarginPropertyName = "LeftMargin";
        /// <summary>
        /// The three section spacer names resolve to the named cell itself as absolute values.
        /// Their cells are also excluded when row spacing is set or reset, so a row-spacing range
        /// that includes them leaves their overrides intact.
        /// </summary>
        public const string SectionSpacerPropertyName = "SectionSpacer";
        /// <summary>
        /// Handled exactly like SectionSpacer, including the exclusion from row-spacing writes.
        /// </summary>
        public const string SectionSpacer1PropertyName = "SectionSpacer1";
        /// <summary>
        /// Handled exactly like SectionSpacer, including the exclusion from row-spacing writes.
        /// </summary>
        public const string SectionSpacer2PropertyName = "SectionSpacer2";
        /// <summary>
        /// Has no special case in the extractor, so it takes the default path: one named cell
        /// holding an absolute value.
        /// </summary>
        public const string PrintAreaPropertyName = "PrintArea";
        /// <summary>
        /// Must name a range. Every cell after the first is scaled by a percentage, except the
        /// section spacer cells. GetAvailablePages also needs this to resolve for a page to be
        /// listed.
        /// </summary>
        public const string RowSpacingPropertyName = "RowSpacing";
        /// <summary>
        /// Must name a range and is scaled the same way as row spacing, with no cells excluded. It
        /// must resolve on the same sheet as RowSpacing for the page to be listed.
        /// </summary>
        public const string ColumnSpacingPropertyName = "ColumnSpacing";

        /// <summary>
        /// Lists each of the eight property-name constants once; the extractor itself never reads
        /// this array.
        /// </summary>
        public static readonly string[] AllProperties = new string[]
        {
            TopMarginPropertyName,
            LeftMarginPropertyName,
            SectionSpacerPropertyName,
            SectionSpacer1PropertyName,
            SectionSpacer2PropertyName,
            PrintAreaPropertyName,
            RowSpacingPropertyName,
            ColumnSpacingPropertyName
        };
        /// <summary>
        /// The outer key is the page name used by GetValue, SetValue, ResetValue and
        /// GetAvailablePages; the inner key is a property constant and the inner value a form
        /// named-reference name. Every one of the eleven pages maps all eight properties. Lookups
        /// use the default case-sensitive comparer, so page names must match exactly. The extractor
        /// caches by reference name, so any entries that shared one name would also share their
        /// cached cells and sheet name.
        /// </summary>
        public static readonly Dictionary<string, Dictionary<string, string>> FormCellMappings = new Dictionary<string, Dictionary<string, string>>
        {
            {
                "Uniform", new Dictionary<string, string>
                {
                    {TopMarginPropertyName, "AdjOneTop"},
                    {LeftMarginPropertyName, "AdjOneLeft"},
                    {SectionSpacerPropertyName, "AdjOneBetween"},
                    {SectionSpacer1PropertyName, "AdjOneBetween1"},
                    {SectionSpacer2PropertyName, "AdjOneBetween2"},
                    {PrintAreaPropertyName, "AdjOneAll"},
                    {RowSpacingPropertyName, "DataVOne"},
                    {ColumnSpacingPropertyName, "DataHOne"}
                }
            },
            {
                "Blank Copy A", new Dictionary<string, string>
                {
                    {TopMarginPropertyName, "AdjBlankCopyATop"},
                    {LeftMarginPropertyName, "AdjBlankCopyALeft"},
                    {SectionSpacerPropertyName, "AdjBlankCopyABetween"},
                    {SectionSpacer1PropertyName, "AdjBlankCopyABetween1"},
                    {SectionSpacer2PropertyName, "AdjBlankCopyABetween2"},
                    {PrintAreaPropertyName, "AdjBlankCopyAAll"},
                    {RowSpacingPropertyName, "DataVBlankCopyA"},
                    {ColumnSpacingPropertyName, "DataHBlankCopyA"}
                }
            },
            {
                "Copy A", new Dictionary<string, string>
                {
                    {TopMarginPropertyName, "AdjCopyATop"},
                    {LeftMarginPropertyName, "AdjCopyALeft"},
                    {SectionSpacerPropertyName, "AdjCopyABetween"},
                    {SectionSpacer1PropertyName, "AdjCopyABetween1"},
                    {SectionSpacer2PropertyName, "AdjCopyABetween2"},
                    {PrintAreaPropertyName, "AdjCopyAAll"},
                    {RowSpacingPropertyName, "DataVCopyA"},
                    {ColumnSpacingPropertyName, "DataHCopyA"}
                }
            },
            {
                "Blank 3", new Dictionary<string, string>
                {
                    {TopMarginPropertyName, "AdjFull3Top"},
                    {LeftMarginPropertyName, "AdjFull3Left"},
                    {SectionSpacerPropertyName, "AdjFull3Between"},
                    {SectionSpacer1PropertyName, "AdjFull3Between1"},
                    {SectionSpacer2PropertyName, "AdjFull3Between2"},
                    {PrintAreaPropertyName, "AdjFull3All"},
                    {RowSpacingPropertyName, "DataVFull3"},
                    {ColumnSpacingPropertyName, "DataHFull3"}
                }
            },
            {
                "Blank 4", new Dictionary<string, string>
                {
                    {TopMarginPropertyName, "AdjFull4Top"},
                    {LeftMarginPropertyName, "AdjFull4Left"},
                    {SectionSpacerPropertyName, "AdjFull4Between"},
                    {SectionSpacer1PropertyName, "AdjFull4Between1"},
                    {SectionSpacer2PropertyName, "AdjFull4Between2"},
                    {PrintAreaPropertyName, "AdjFull4All"},
                    {RowSpacingPropertyName, "DataVFull4"},
                    {ColumnSpacingPropertyName, "DataHFull4"}
                }
            },
            {
                "Copy D", new Dictionary<string, string>
                {
                    {TopMarginPropertyName, "AdjCopyDTop"},
                    {LeftMarginPropertyName, "AdjCopyDLeft"},
                    {SectionSpacerPropertyName, "AdjCopyDBetween"},
                    {SectionSpacer1PropertyName, "AdjCopyDBetween1"},
                    {SectionSpacer2PropertyName, "AdjCopyDBetween2"},
                    {PrintAreaPropertyName, "AdjCopyDAll"},
                    {RowSpacingPropertyName, "DataVCopyD"},
                    {ColumnSpacingPropertyName, "DataHCopyD"}
                }
            },
            {
                "Preprinted 3", new Dictionary<string, string>
                {
                    {TopMarginPropertyName, "AdjNumOnly3Top"},
                    {LeftMarginPropertyName, "AdjNumOnly3Left"},
                    {SectionSpacerPropertyName, "AdjNumOnly3Between"},
                    {SectionSpacer1PropertyName, "AdjNumOnly3Between1"},
                    {SectionSpacer2PropertyName, "AdjNumOnly3Between2"},
                    {PrintAreaPropertyName, "AdjNumOnly3All"},
                    {RowSpacingPropertyName, "DataVNumOnly3"},
                    {ColumnSpacingPropertyName, "DataHNumOnly3"}
                }
            },
            {
                "Preprinted 4", new Dictionary<string, string>
                {
                    {TopMarginPropertyName, "AdjNumOnly4Top"},
                    {LeftMarginPropertyName, "AdjNumOnly4Left"},
                    {SectionSpacerPropertyName, "AdjNumOnly4Between"},
                    {SectionSpacer1PropertyName, "AdjNumOnly4Between1"},
                    {SectionSpacer2PropertyName, "AdjNumOnly4Between2"},
                    {PrintAreaPropertyName, "AdjNumOnly4All"},
                    {RowSpacingPropertyName, "DataVNumOnly4"},
                    {ColumnSpacingPropertyName, "DataHNumOnly4"}
                }
            },
            {
                "Preprinted W2C", new Dictionary<string, string>
                {
                    {TopMarginPropertyName, "AdjW2cNumOnlyTop"},
                    {LeftMarginPropertyName, "AdjW2cNumOnlyLeft"},
                    {SectionSpacerPropertyName, "AdjW2cNumOnlyBetween"},
                    {SectionSpacer1PropertyName, "AdjW2cNumOnlyBetween1"},
                    {SectionSpacer2PropertyName, "AdjW2cNumOnlyBetween2"},
                    {PrintAreaPropertyName, "AdjW2cNumOnly"},
                    {RowSpacingPropertyName, "DataVW2cNumOnly"},
                    {ColumnSpacingPropertyName, "DataHW2cNumOnly"}
                }
            },
            {
                "Blank W3C", new Dictionary<string, string>
                {
                    {TopMarginPropertyName, "AdjW3cTop"},
                    {LeftMarginPropertyName, "AdjW3cLeft"},
                    {SectionSpacerPropertyName, "AdjW3cBetween"},
                    {SectionSpacer1PropertyName, "AdjW3cBetween1"},
                    {SectionSpacer2PropertyName, "AdjW3cBetween2"},
                    {PrintAreaPropertyName, "AdjW3cAll"},
                    {RowSpacingPropertyName, "DataVW3c"},
                    {ColumnSpacingPropertyName, "DataHW3c"}
                }
            },
            {
                "Preprinted W3C", new Dictionary<string, string>
                {
                    {TopMarginPropertyName, "AdjW3cNumOnlyTop"},
                    {LeftMarginPropertyName, "AdjW3cNumOnlyLeft"},
                    {SectionSpacerPropertyName, "AdjW3cNumOnlyBetween"},
                    {SectionSpacer1PropertyName, "AdjW3cNumOnlyBetween1"},
                    {SectionSpacer2PropertyName, "AdjW3cNumOnlyBetween2"},
                    {PrintAreaPropertyName, "AdjW3cNumOnlyAll"},
                    {RowSpacingPropertyName, "DataVW3cNumOnly"},
                    {ColumnSpacingPropertyName, "DataHW3cNumOnly"}
                }
            },
        };
    }
}
