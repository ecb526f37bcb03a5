// Stand-in for Neodynamic.SDK.Barcode.BarcodeProfessional (outside library, not served): the
// barcode's settings only, as Sollavo.Runtime reads them.
namespace Neodynamic.SDK.Barcode
{
    /// <summary>
    /// A barcode: the symbology it is drawn in, the code it encodes and whether the code is shown as text.
    /// </summary>
    public class BarcodeProfessional
    {
        public Symbology Symbology { get; set; }

        public string Code { get; set; }

        public bool DisplayCode { get; set; }
    }
}
