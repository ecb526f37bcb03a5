/*
 * Builds a per-item working folder under the application's App_Data directory and saves the images
 * taken from that item's original.pdf there as numbered JPEG files. The constructor or Process
 * sets the item Guid. Prepare must run after that, since it derives the path properties that
 * WriteImageFile reads. A log and module, business object and repository context are held
 * alongside for callers.
 */
using System;
using System.Collections.Generic;
using System.Text;
using SOLLAVO.Core.My;
using System.Data.SqlClient;
using System.Drawing;
using System.Drawing.Imaging;
using SOLLAVO.Core.Security.BusinessObjects;
using SOLLAVO.Core.Security.BR;
using Image = System.Drawing.Image;

namespace SOLLAVO.Core.Files
{
    /// <summary>
    /// Holds all text read from a document.
    /// </summary>
    public class OCRInfo
    {
        public string AllText { get; set; }
    }
    /// <summary>
    /// Keeps a log and context for processing the images of a stored item.
    /// </summary>
    public class OCR
    {
        public StringBuilder Log { get; set; }
        public secModule AppModule { get; set; }
        public secBusinessObject BusinessObject { get; set; }
        private ContextRequest ContextRequest { get; set; }
        public RepoTypes RepositoryType { get; set; }
        /// <summary>
        /// Keeps the item Guid and request context, and starts with an empty log.
        /// </summary>
        public OCR(string entityNameKey, string appNameKey, Guid guidItem, ContextRequest contextRequest) {
            Log = new StringBuilder();
            GuidItem = guidItem;
            this.ContextRequest = contextRequest;
        }
        public int OriginalPages { get; set; }
        public Guid? GuidItem { get; set; }
        /// <summary>
        /// Only replaces the item Guid, so Prepare must be called again for the paths to follow it.
        /// </summary>
        public void Process(string entityNameKey, string appNameKey, Guid guidItem, ContextRequest contextRequest) {
            GuidItem = guidItem;
        }
        public void Prepare()
        {
            // Files go under App_Data in the application base directory, one folder per item.
            TempPathRoot = AppDomain.CurrentDomain.BaseDirectory + "App_Data\\";
            // Without an item, files go straight under the root folder.
            if (GuidItem != null)
                TempFileDirectory = GuidItem.Value.ToString() + "\\";
            else
                TempFileDirectory = "";
            // For example, an item Guid gives BaseDirectory + "App_Data\\" + the Guid text + "\\",
            // so file names can be appended directly.
            TempPathFull = TempPathRoot + TempFileDirectory;
            WriteImageFile();
        } 
        private List<Image> ExtractImages(string PDFSourcePath)
        {
            return new List<Image>();
        }
                   string TempPathFull { get; set; }
        string TempPathRoot { get; set; }
        string TempFileDirectory { get; set; }
        private void WriteImageFile()
        {
            try
            {
                // The source PDF is read from original.pdf inside the item folder.
                List<Image> images = ExtractImages(TempPathFull + "original.pdf");
                for (int i = 0; i < images.Count; i++)
                {
                    // An image that fails to save is skipped, and the loop goes on with the next
                    // one.
                    try
                    {
                        // Created inside the loop, so no folder is made when there are no images.
                        System.IO.Directory.CreateDirectory(TempPathFull);
                        // Files are named by zero-based index, e.g. Image0.jpeg then Image1.jpeg.
                        images[i].Save(TempPathFull + "Image" + i + ".jpeg", System.Drawing.Imaging.ImageFormat.Jpeg);
                        Console.WriteLine("Image" + i + ".jpeg write sucessfully");
                    }
                    catch (Exception ex)
                    {

                    }

                }
            }
            catch (Exception exobj)
            {
                // Only the message of the error is kept.
                throw new Exception(exobj.Message);
            }
        }

        public void ProcessPage(int page)
        {
        }
        public void Complete()
        {
        }

    }
}
