/*
 * FileHelpers converter that maps a bool to an X mark: exactly "X" reads as true and anything else
 * as false; only true writes "X".
 */
using FileHelpers;

namespace Sollavo.UI.Wpf.ValueConverters
{
    public class ConverterCheckMark : ConverterBase
    {
        public override object StringToField(string from)
        {
            return from == "X";
        }

        public override string FieldToString(object from)
        {
            return (from as bool?) == true ? "X" : "";
        }
    }
}
