/*
 * Error values a calculation can yield, such as divide by zero, invalid reference or not
 * available.
 */
namespace Sollavo.Runtime.Calculation.Values
{
    public enum CalcValueError
    {
        InvalidName,
        InvalidReference,
        InvalidValue,           
        Null,
        DivideByZero,
        InvalidNumber,
        NotAvailable,           
        NotImplemented,
        ParseError
    }
}
