/*
 * Bit-flag rollover failure reasons, each a distinct power of two, so several combine.
 */
using Sollavo.Runtime.Structure.Forms;


namespace Sollavo.Taxes.Messages
{
    [System.Flags]
    public enum RolloverError
    {
        FormsetNotFound = 1,
        Exception = 2,
        ConversionNoFormsAvailable = 4,
        FormsetLocked = 8,
        DeprecatedMetadata = 16,
        UnableToOpenFormset = 32,
        NoFormsAvailable = 64,
    }
}
