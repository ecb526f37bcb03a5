namespace Sollavo.Runtime.Structure.Forms
{
    /// <summary>
    /// Turns one value into another, such as a string index into its string or a parsed reference
    /// into a live one.
    /// </summary>
    public interface IConverter<in TFrom, out TTo>
    {
        TTo Convert(TFrom value);
    }
}
