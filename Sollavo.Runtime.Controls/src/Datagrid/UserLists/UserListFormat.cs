/*
 * Holds one list format as a description, a view position, a value format and a cell format, plus
 * a Roll flag; every property stays settable after construction.
 */
using Sollavo.Core.Layout;
using Sollavo.Runtime.Calculation.Formatting;
using Sollavo.Runtime.Presentation;

namespace Sollavo.Runtime.Controls.Datagrid.UserLists
{
    public class UserListFormat
    {
        public UserListFormat(string description, ViewPosId position, ValueFormat valueFormat, ICellFormat cellFormat)
        {
            Description = description;
            Position = position;
            ValueFormat = valueFormat;
            CellFormat = cellFormat;
            // Roll is not a constructor argument, so every new instance starts with it true.
            Roll = true;
        }

        public string Description { get; set; }
        public ViewPosId Position { get; set; }
        public ValueFormat ValueFormat { get; set; }
        public ICellFormat CellFormat { get; set; }
        public bool Roll { get; set; }
    }
}
