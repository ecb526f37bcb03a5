/*
 * Image helpers built on System.Drawing. They convert between Image and Base64 text, resize images
 * proportionally, and look up MIME type, image format and document icon key from an extension. The
 * public static methods stand alone. Among the private helpers, getResizedImage uses
 * getImageFormat to choose its save format, and getImageExtension reverses the table in
 * getContentType.
 */
using System;
using System.IO;
using System.Drawing;
using System.Linq;

namespace SOLLAVO.Core.Files
{
    public class ImageUtil
    {
        /// <summary>
        /// Encodes the image in memory in the given format and returns those bytes as Base64. The
        /// stream is disposed when the using block ends.
        /// </summary>
        public static string ImageToBase64(Image image, System.Drawing.Imaging.ImageFormat format)
        {
            using (MemoryStream ms = new MemoryStream())
            {
                image.Save(ms, format);
                byte[] imageBytes = ms.ToArray();

                return Convert.ToBase64String(imageBytes);
            }
        }


        /// <summary>
        /// Decodes the Base64 text and loads an Image from a memory stream over the bytes; invalid
        /// Base64 throws FormatException. The stream is left open because a GDI+ image loaded from
        /// a stream needs the stream for the image's lifetime.
        /// </summary>
        public static Image Base64ToImage(string base64String)
        {
            byte[] imageBytes = Convert.FromBase64String(base64String);

            var ms = new MemoryStream(imageBytes, 0, imageBytes.Length);
            ms.Write(imageBytes, 0, imageBytes.Length);

            return Image.FromStream(ms, true);
        }


        /// <summary>
        /// Returns a new Bitmap scaled by one factor on both axes, so the aspect ratio is kept. A
        /// zero in either target dimension means scale by the other dimension. The caller owns the
        /// returned bitmap.
        /// </summary>
        public static Image resizeImage(Image imgToResize, Size size)
        {
            //Get the image current width  
            int sourceWidth = imgToResize.Width;
            //Get the image current height  
            int sourceHeight = imgToResize.Height;
            float nPercent = 0;
            float nPercentW = 0;
            float nPercentH = 0;
            string cutProportion = null;
            bool keepProportion = true;
            if (size.Height == 0)
            {
                cutProportion = "h";
                keepProportion = false;
                size.Height = sourceHeight;
            }
            if (size.Width == 0)
            {
                keepProportion = false;
                cutProportion = "w";
                size.Width = sourceWidth;
            }
            if (size.Height > 0 && size.Width > 0)
            {
                keepProportion = false;
            }
            //Calulate  width with new desired size  
            nPercentW = ((float)size.Width / (float)sourceWidth);
            //Calculate height with new desired size  
            nPercentH = ((float)size.Height / (float)sourceHeight);
            // When one dimension is given, the image is scaled by it. Source 400x200 with target
            // (100,0) sets the height to 200, gives nPercentW 0.25 and a 100x50 result; target
            // (0,100) gives nPercentH 0.5 and 200x100. If both are 0, the width check runs last,
            // so the factor is nPercentH = 1 and the size is unchanged.
            if (keepProportion == false && cutProportion != null)
            {
                if (cutProportion == "w")
                {
                    nPercent = nPercentH;
                }
                else
                {
                    nPercent = nPercentW;
                }
            }
            else if (keepProportion == false && cutProportion == null)
            {
                // When both dimensions are given, the larger ratio wins, so the result covers the
                // target box. Source 400x200 to (100,100) gives 0.25 and 0.5, so 0.5 and a 200x100
                // image.
                if (nPercentW > nPercentH)
                {
                    nPercent = nPercentW;
                }
                else
                {
                    nPercent = nPercentH;
                }
            }
            int destWidtht = (int)(sourceWidth * nPercent);
            int destHeighth = (int)(sourceHeight * nPercent);
            Bitmap b = new Bitmap(destWidtht,destHeighth);
            Graphics g = Graphics.FromImage(b);
            g.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
            g.DrawImage(imgToResize, 0, 0, destWidtht, destHeighth);
            g.Dispose();
            return b;
        }

        /// <summary>
        /// Loads the image at path and scales it by width if width is positive, otherwise by height
        /// if height is positive, otherwise keeps ratio 1. For example, 800x600 with width 200
        /// gives ratio 0.25 and 200x150, whatever height says. The canvas is cleared to white
        /// first, and the encoded bytes are returned.
        /// </summary>
        byte[] getResizedImage(string path, int width, int height) {
            Bitmap bitmap = new Bitmap(path);
            double h = bitmap.Height;
            double w = bitmap.Width;
            double resizeRatio = 1.0;
            if (width > 0)
            {
                resizeRatio = width / w;
            }
            else if (height > 0)
            {
                resizeRatio = height / h;
            }
            MemoryStream stream = new MemoryStream();
            Bitmap newBitmap = new Bitmap((int)(w * resizeRatio), (int)(h * resizeRatio));
            Graphics graphics = Graphics.FromImage(newBitmap);
            graphics.Clear(Color.White);
            graphics.DrawImage(bitmap, new Rectangle(0, 0, (int)(resizeRatio * w), (int)(resizeRatio * h)), new Rectangle(0, 0, (int)w, (int)h), GraphicsUnit.Pixel);
            // Encodes in the format implied by the path's extension, and in Jpeg when the
            // extension is not recognized.
            newBitmap.Save(stream, getImageFormat(path));
            return stream.ToArray();
        }
        /// <summary>
        /// Maps .bmp, .gif, .jpg and .png to a MIME string beginning "Image/". The match is
        /// case-sensitive, so ".JPG" or ".jpeg" gives an empty string.
        /// </summary>
        string getContentType(string path)
        {
            switch (Path.GetExtension(path))
            {
                case ".bmp": return "Image/bmp"; ;
                case ".gif": return "Image/gif"; ;
                case ".jpg": return "Image/jpeg"; ;
                case ".png": return "Image/png"; ;
                default: break;
            }
            return "";
        }
        /// <summary>
        /// Picks an icon key from a type string using case-sensitive substring and suffix tests,
        /// and the first test that matches wins. So anything containing "pdf" maps to "pdf", a Word
        /// OOXML type matches through "wordprocessingml", and a spreadsheet type matches through
        /// "sheet". No match gives "other".
        /// </summary>
        string getFileExtensionIco(string type)
        {
            string ico = "other";


            if (type.Contains("pdf") || type.Contains("xps"))
            {
                ico = "pdf";
            }
            else if (type.EndsWith("doc") || type.EndsWith("docx") || type.Contains("word"))
            {
                ico = "docx";

            }
            else if (type.EndsWith("xls") || type.Contains("excel") || type.Contains("sheet") || type.EndsWith("xls"))
            {
                ico = "xlsx";
            }
            else if (type.Contains("zip") || type.Contains("rar"))
            {
                ico = "xlsx";

            }
            else if (type.Contains("txt"))
            {
                ico = "txt";

            }
            else if (type.Contains("xml"))
            {
                ico = "xml";

            }

            return ico;
        }
        /// <summary>
        /// Reverses getContentType. It lowercases the input first, so "Image/png" from that method
        /// maps back to ".png"; unknown types give an empty string.
        /// </summary>
        string getImageExtension(string type)
        {
            switch (type.ToLower())
            {
                case "image/bmp": return ".bmp"; ;
                case "image/gif": return ".gif"; ;
                case "image/jpeg": return ".jpg"; ;
                case "image/png": return ".png"; ;
                default: break;
            }
            return "";
        }
        /// <summary>
        /// Uses the same extension table as getContentType but returns the System.Drawing format,
        /// and falls back to Jpeg for any other extension.
        /// </summary>
        System.Drawing.Imaging.ImageFormat getImageFormat(string path)
        {
            switch (Path.GetExtension(path))
            {
                case ".bmp": return System.Drawing.Imaging.ImageFormat.Bmp; ;
                case ".gif": return System.Drawing.Imaging.ImageFormat.Gif; ;
                case ".jpg": return System.Drawing.Imaging.ImageFormat.Jpeg; ;
                case ".png": return System.Drawing.Imaging.ImageFormat.Png; ;
                default: break;
            }
            return System.Drawing.Imaging.ImageFormat.Jpeg;
        }

        /// <summary>
        /// Static form of getContentType, with the same case-sensitive table.
        /// </summary>
        private static string GetContentType(string path)
        {
            switch (Path.GetExtension(path))
            {
                case ".bmp": return "Image/bmp"; ;
                case ".gif": return "Image/gif"; ;
                case ".jpg": return "Image/jpeg"; ;
                case ".png": return "Image/png"; ;
                default: break;
            }
            return "";
        }
    }
}
