/*
 * Static, settable slots for five calculator commands; each is null until other code assigns it.
 */
using System.Windows.Input;

namespace Sollavo.Taxes.UI
{
    public static class CalculatorCommands
    {
        public static ICommand DigitBtn { get; set; }
        public static ICommand Operation { get; set; }
        public static ICommand Close { get; set; }
        public static ICommand Insert { get; set; }
        public static ICommand Capture { get; set; }
    }
}
