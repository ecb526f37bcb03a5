/*
 * Converts a print copy repository to and from XML bytes with XmlSerializer, so bytes from
 * GetPrintCopyRepositoryData can be read back by GetPrintCopyRepository.
 */
namespace Sollavo.Runtime.Printing.Storage
{
  using System.IO;
  using System.Xml;
  using System.Xml.Serialization;

  public static class PrintCopyRepositoryResolver
  {
    public static IPrintCopyRepository GetPrintCopyRepository(byte[] data)
    {
      if (data == null)
      {
        return null;
      }

      var deserializer = new XmlSerializer(typeof(PrintCopyRepository));
      using (var stream = new MemoryStream(data))
      using (var reader = XmlReader.Create(stream, new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null }))
      {
        return (IPrintCopyRepository)deserializer.Deserialize(reader);
      }
    }

    public static byte[] GetPrintCopyRepositoryData(PrintCopyRepository printCopyRepository)
    {
      var serializer = new XmlSerializer(typeof(PrintCopyRepository));
      using (var stream = new MemoryStream())
      {
        serializer.Serialize(stream, printCopyRepository);
        return stream.ToArray();
      }
    }
  }
}
