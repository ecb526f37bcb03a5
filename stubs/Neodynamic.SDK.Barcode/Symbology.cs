// Stand-in for Neodynamic.SDK.Barcode.Symbology (outside library, not served). Sollavo.Runtime keeps a
// symbology only as its number and names none of them, so none is listed here.
namespace Neodynamic.SDK.Barcode
{
    public enum Symbology
    {
    }
}
