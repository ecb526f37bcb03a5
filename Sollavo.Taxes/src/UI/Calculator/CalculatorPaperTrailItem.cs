/*
 * Holds one paper trail entry: an operand value and its operator text.
 */
namespace Sollavo.Taxes.UI.Calculator
{
    public class CalculatorPaperTrailItem
    {
        public double Operand { get; set; }
        public string Operator { get; set; }
    }
}
