using System.Xml.Linq;

namespace Sollavo.IntelliForms.ProfileImports.SfProfileConvert
{
    /// <summary>
    /// Stands in for the proxy to the newer SuperForms converter (the one for 2010 and newer
    /// files), an outside component that was not shipped. It answers as that converter answers a
    /// file it cannot convert, with an error under client/form, so that SuperFormsConverter
    /// converts the file through 022's STFConversion and the Maps cross reference.
    /// </summary>
    public static class SuperFormsConvertProxy
    {
        public static string ConvertSuperformsFile(string path)
        {
            var error = new XElement("error", "The SuperForms converter for 2010 and newer files is not installed; '" + path + "' was not converted by it.");
            return new XElement("client", new XElement("form", error)).ToString();
        }
    }
}
