/*
 * Supplies one stream per stored part of a form: form body, global named references, string table,
 * metadata, formula content and support, and each sheet by index.
 */
using System.IO;

namespace Sollavo.Runtime.Structure.Forms.Masters.Storage
{
    public interface IStaticCalcStreamProvider
    {
        Stream GetFormStream();
        Stream GetGlobalNamedRefsStream();
        Stream GetGlobalStringTableStream();
        Stream GetGlobalMetadataStream();
        Stream GetSheetStream(int index);
        Stream GetFormulaContentStream();
        Stream GetFormulaSupportStream();
    }
}
