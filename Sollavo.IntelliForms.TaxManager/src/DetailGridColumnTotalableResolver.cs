using System;
using Sollavo.Runtime.Calculation.Formatting;
using Sollavo.Runtime.Controls.Datagrid.UserLists;
using System.ComponentModel.Composition;
using System.Linq;

namespace Sollavo.IntelliForms.TaxManager
{
    /// <summary>
    /// Determines which detail grid column are able to be totaled.
    /// </summary>
    [Export(typeof(IDetailGridColumnTotalableResolver))]
    public class DetailGridColumnTotalableResolver : IDetailGridColumnTotalableResolver
    {
        private string[] totalableFormats = new string[]
        {
            "[N?'0%']", "[N?'0.00%']",//percents
            "[N?'#,##0']", "[N?'#,##0.00']", //numbers
            "[N>=0?'$[Fill: ]#,##0',N<0?-_?'$[Fill: ]-#,##0']", "[N>=0?'$[Fill: ]#,##0.00',N<0?-_?'$[Fill: ]-#,##0.00']",//money
            "[N?'0.000000%']"//percents
        };

        /// <summary>
        /// Determines if a certain Value Format type is manageable to be summed.
        /// </summary>
        /// <param name="format"></param>
        /// <returns></returns>
        public bool IsTotalableValueFormat(ValueFormat format)
        {
            // A column with no format cannot be totalled.
            if (format == null)
                return false;

            // Only custom formats are compared; built-in format types are never totalable.
            if (format.ValueFormatType != ValueFormatType.Custom)
                return false;

            // The stored format must contain the cell's format string, ignoring case, so a
            // fragment such as "0%" also matches "[N?'0.000000%']".
            return totalableFormats.Any(vf => vf.ContainsIgnoreCase(format.Format));
        }
    }
}
