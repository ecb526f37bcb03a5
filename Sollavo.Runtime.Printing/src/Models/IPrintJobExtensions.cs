using System.Collections.Generic;
using System.IO;
using System.Linq;
using Sollavo.Runtime.Presentation.Layout;

namespace Sollavo.Runtime.Printing.Models
{
    /// <summary>
    /// Provides extension methods to common scenarios that use <see cref="Models.IPrintJob"/>
    /// </summary>
    public static class IPrintJobExtensions
    {
        /// <summary>
        /// The spelling of this key string is part of the stored data. Changing it would hide
        /// blocks already stored under the old key.
        /// </summary>
        public const string SignatureBlockProperty = "SignuatureBlocks";
        public const string PdfStreamProperty = "PdfStream";

        /// <summary>
        /// Gets the signature blocks for a print job if they exist.
        /// </summary>
        /// <param name="printJob">The print job.</param>
        /// <returns>The requested signature blocks or an empty list.</returns>
        public static IEnumerable<SignatureBlock> GetSignatureBlocks(this IPrintJob printJob)
        {
            // The stored value is cast directly. Anything stored under this key that is not a
            // sequence of signature blocks throws here.
            return !printJob.Bag.ContainsKey(SignatureBlockProperty) 
                ? Enumerable.Empty<SignatureBlock>() 
                : (IEnumerable<SignatureBlock>) printJob.Bag[SignatureBlockProperty];
        }

        /// <summary>
        /// Adds signature blocks to the current print job.
        /// </summary>
        /// <param name="printJob">The current print job.</param>
        /// <param name="blocks">The collection of blocks.</param>
        public static void AddSignatureBlocks(this IPrintJob printJob, IEnumerable<SignatureBlock> blocks)
        {
            // The list is created on first add, and later calls append to it. Repeated blocks are
            // kept, not merged.
            if (!printJob.Bag.ContainsKey(SignatureBlockProperty))
                printJob.Bag[SignatureBlockProperty] = new List<SignatureBlock>();

            ((List<SignatureBlock>) printJob.Bag[SignatureBlockProperty]).AddRange(blocks);
        }

        /// <summary>
        /// Gets the pdf stream of an IPrintJob if it exists.
        /// </summary>
        public static Stream GetPdfStream(this IPrintJob printJob)
        {
            // Returns null when the key is missing. Also returns null when a null stream was
            // stored.
            return !printJob.Bag.ContainsKey(PdfStreamProperty)
                ? null
                : (Stream)printJob.Bag[PdfStreamProperty];
        }

        /// <summary>
        /// Sets the pdf stream.
        /// </summary>
        public static void SetPdfStream(this IPrintJob printJob, Stream stream)
        {
            // Overwrites any earlier stream. Null may be stored, and HasPdfStream then reports
            // false.
            printJob.Bag[PdfStreamProperty] = stream;
        }


        /// <summary>
        /// True only when the key exists and its value is non-null.
        /// </summary>
        public static bool HasPdfStream(this IPrintJob printJob)
        {
            return printJob.Bag.ContainsKey(PdfStreamProperty) &&
                printJob.Bag[PdfStreamProperty] != null;
        }

        /// <summary>
        /// Gets a value indicating whether the document should be deleted after it has been uploaded.
        /// </summary>
        /// <param name="printJob">The current print job.</param>
        /// <returns>True if the document should be deleted after upload, false otherwise.</returns>
        public static bool ShouldDeleteDocumentAfterUpload(this IPrintJob printJob)
        {
            // A missing key means false. A stored non-bool value makes the cast throw.
            return printJob.Bag.ContainsKey("DeleteAfterUpload") &&
                   (bool) printJob.Bag["DeleteAfterUpload"];
        }

        /// <summary>
        /// Sets a value indicating whether the document should be deleted after it has been uploaded.
        /// </summary>
        /// <param name="printJob">The current print job.</param>
        /// <param name="deleteAfterUpload">True if the document should be deleted after the print job has 
        /// completed, false otherwise.</param>
        public static void SetDeleteDocumentAfterUpload(this IPrintJob printJob, bool deleteAfterUpload)
        {
            printJob.Bag["DeleteAfterUpload"] = deleteAfterUpload;
        }


        /// <summary>
        /// A missing key means false. Nothing shown here ever stores false under this key.
        /// </summary>
        public static bool IsUploadingForClientPortal(this IPrintJob printJob)
        {
            return printJob.Bag.ContainsKey("UploadToClientPortal") &&
                   (bool) printJob.Bag["UploadToClientPortal"];
        }


        /// <summary>
        /// Only sets the flag. No member shown here clears it.
        /// </summary>
        public static void SetUploadToClientPortalJobType(this IPrintJob printJob)
        {
            printJob.Bag["UploadToClientPortal"] = true;
        }
    }
}
