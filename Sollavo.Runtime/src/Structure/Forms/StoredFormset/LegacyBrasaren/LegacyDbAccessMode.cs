/*
 * Lists the modes for accessing the legacy database.
 */
namespace Sollavo.Runtime.Structure.Forms.StoredFormset.LegacyBrasaren
{
    public enum LegacyDbAccessMode
    {
        ReadOnly,
        Exclusive,
        CopyLocal
    }
}
