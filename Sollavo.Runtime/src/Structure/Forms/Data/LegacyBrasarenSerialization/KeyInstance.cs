/*
 * Holds an integer key type and three separate 16-byte arrays, created afresh for each instance.
 */
namespace Sollavo.Runtime.Structure.Forms.Data.LegacyBrasarenSerialization
{
    internal class KeyInstance
    {
        public int keytype;
        public byte[] k32e = new byte[16];
        public byte[] k32o = new byte[16];
        public byte[] sboxKeys = new byte[16];
    }
}
