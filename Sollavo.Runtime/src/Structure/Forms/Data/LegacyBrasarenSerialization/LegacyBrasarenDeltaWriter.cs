/*
 * Serializes a whole formset, its RET part or a single form as indented Windows-1252 XML by
 * handing an XmlTextWriter to LegacyBrasarenDeltaWriterVisitor. The file and folder methods
 * serialize into a MemoryStream and then write its bytes to disk, creating the directory first.
 * When Encrypt is set, the visitor writes into an intermediate MemoryStream that DoEncrypt rewinds
 * and passes through LegacyBrasarenTwoFishReaderWriter into the caller's stream. Folder output
 * writes one RET file named from the formset Id, then one VTD file per form.
 */
namespace Sollavo.Runtime.Structure.Forms.Data.LegacyBrasarenSerialization;

using System.IO;

public class LegacyBrasarenDeltaWriter
{
    /// <summary>
    /// When true, the stream methods write XML to an intermediate MemoryStream and encrypt it into
    /// the target stream afterwards.
    /// </summary>
    public bool Encrypt;
    /// <summary>
    /// These two flags are copied onto every visitor the stream methods create.
    /// </summary>
    public bool SaveCalculatedValues;
    public bool SaveCellMetadata;

    public void WriteFormsetToFolder(IFormsetData formset, DirectoryInfo di)
    {
        CheckFolderExists(di);
        // The RET file is written before the per-form files, into the directory that
        // CheckFolderExists has just ensured.
        WriteRetToFolder(formset, di);

        foreach (var form in formset.Forms.Items)
        {
            WriteFormToFolder(form, di);
        }
    }

    public void WriteFormsetToFile(IFormsetData formset, FileInfo fi)
    {
        CheckFolderExists(fi.Directory);

        using (MemoryStream stream = new MemoryStream())
        {
            WriteFormsetToStream(formset, stream);
            // The file is written only after serialization completes, so an exception in the
            // visitor leaves the target file untouched.
            File.WriteAllBytes(fi.FullName, stream.GetBytes());
        }
    }

    public void WriteFormsetToStream(IFormsetData formset, Stream stream)
    {
        Stream writerStream = this.Encrypt ? GetEncryptStream() : stream;

        var writer = CreateXmlTextWriter(writerStream);
        var visitor = new LegacyBrasarenDeltaWriterVisitor(writer) { SaveCalculatedValues = SaveCalculatedValues, SaveCellMetadata = SaveCellMetadata };
        visitor.Visit(formset);
        // Flushing moves buffered XML into writerStream; without it, DoEncrypt would read an
        // incomplete intermediate stream.
        writer.Flush();

        if (this.Encrypt)
        {
            DoEncrypt(writerStream, ref stream);
        }
    }

    public void WriteRetToFolder(IFormsetData formset, DirectoryInfo di)
    {
        // The name is the formset Id plus ".RET"; for example, an Id rendering as "F1" gives
        // F1.RET in the folder.
        WriteRetToFile(formset, new FileInfo(Path.Combine(di.FullName, formset.Id + RetFormExt)));
    }

    public void WriteRetToFile(IFormsetData formset, FileInfo fi)
    {
        CheckFolderExists(fi.Directory);

        using (MemoryStream stream = new MemoryStream())
        {
            WriteRetToStream(formset, stream);
            File.WriteAllBytes(fi.FullName, stream.GetBytes());
        }
    }

    public void WriteRetToStream(IFormsetData formset, Stream stream)
    {
        Stream writerStream = this.Encrypt ? GetEncryptStream() : stream;
        var writer = CreateXmlTextWriter(writerStream);
        var visitor = new LegacyBrasarenDeltaWriterVisitor(writer) 
        { 
            SaveCalculatedValues = SaveCalculatedValues, 
            SaveCellMetadata = SaveCellMetadata, 
            WriteRetOnly = true 
        };
        visitor.Visit(formset);
        writer.Flush();

        if (this.Encrypt)
        {
            DoEncrypt(writerStream, ref stream);
        }
    }

    public void WriteFormToFolder(IFormData form, DirectoryInfo di)
    {
        // ChangeExtension replaces the table name's extension, so a table name of "$TAXFORM.VTS"
        // becomes "$TAXFORM.VTD".
        WriteFormToFile(form, new FileInfo(Path.Combine(di.FullName, Path.ChangeExtension(form.Id.TableName, DataFormExt))));
    }

    public void WriteFormToFile(IFormData form, FileInfo fi)
    {
        CheckFolderExists(fi.Directory);

        using (MemoryStream stream = new MemoryStream())
        {
            WriteFormToStream(form, stream);
            File.WriteAllBytes(fi.FullName, stream.GetBytes());
        }
    }

    public void WriteFormToStream(IFormData form, Stream stream)
    {
        Stream writerStream = this.Encrypt ? GetEncryptStream() : stream;
        var writer = CreateXmlTextWriter(writerStream);

        var visitor = new LegacyBrasarenDeltaWriterVisitor(writer) { SaveCalculatedValues = SaveCalculatedValues, SaveCellMetadata = SaveCellMetadata };
        visitor.Visit(form);
        writer.Flush();

        if (this.Encrypt)
        {
            DoEncrypt(writerStream, ref stream);
        }
    }

    private static System.Xml.XmlTextWriter CreateXmlTextWriter(Stream stream)
    {
        // BRASAREN Data uses WIN-1252, which matches .net's Latin-1-Like encoding page.
        return new System.Xml.XmlTextWriter(stream, System.Text.Encoding.GetEncoding(1252))
            {
                Formatting = System.Xml.Formatting.Indented
            };

    }

    /// <summary>
    /// Get the intermediate stream that is written to before encryption.
    /// </summary>
    /// <returns>The intermediate stream.</returns>
    private static Stream GetEncryptStream()
    {
        return new MemoryStream();
    }

    private static void CheckFolderExists(DirectoryInfo di)
    {
        if (!di.Exists)
        {
            di.Create();
        }
    }

    public void DoEncrypt(Stream srcStream, ref Stream dstStream)
    {
        // The writer leaves the position at the end of the intermediate stream, so it must be
        // rewound before reading.
        srcStream.Position = 0;

        // DoEncrypt is public and checks Encrypt itself, so with Encrypt off it copies the source
        // bytes to the destination unchanged.
        if (Encrypt)
        {
            var encrypter = new LegacyBrasarenTwoFishReaderWriter();
            encrypter.Encrypt(srcStream, dstStream);
        }
        else
        {
            // just copy the bytes to the destination
            dstStream.Write(srcStream.GetBytes(), 0, (int)srcStream.Length);
        }
    }

    private const string RetFormExt = ".RET";
    private const string DataFormExt = ".VTD";
}
