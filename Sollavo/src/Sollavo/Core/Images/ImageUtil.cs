/*
 * Resizes, crops and re-encodes images with System.Drawing, and builds a base URL from the request
 * context. The resize methods work out one scale factor and draw the source onto a new bitmap of
 * the scaled size. The crop methods cut a rectangle out of an image and return a new image decoded
 * from the re-encoded bytes. The format helpers choose an ImageFormat either from a file extension
 * or from an image's RawFormat.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Text;

namespace SOLLAVO.Core.Images
{
    public class ImageUtil
    {


        #region Public Methods


        public static Image ResizeImage(Image imgToResize, Size size)
        {
            //Get the image current width  
            int sourceWidth = imgToResize.Width;
            //Get the image current height  
            int sourceHeight = imgToResize.Height;
            float nPercent = 0;
            float nPercentW = 0;
            float nPercentH = 0;

            string strOptimize = null;
            bool optimize = true;

            // A zero dimension means "keep the aspect ratio from the other one". The zero is
            // replaced by the source size, and strOptimize records which dimension was missing. If
            // both are zero, strOptimize ends as "w" and the scale comes out as 1.
            if (size.Height == 0)
            {
                strOptimize = "h";
                optimize = false;
                size.Height = sourceHeight;
            }
            if (size.Width == 0)
            {
                optimize = false;
                strOptimize = "w";
                size.Width = sourceWidth;
            }


            if (size.Height > 0 && size.Width > 0) { optimize = false; }

            //Calulate  width with new desired size  
            nPercentW = ((float)size.Width / (float)sourceWidth);
            //Calculate height with new desired size  
            nPercentH = ((float)size.Height / (float)sourceHeight);
            // Width missing (strOptimize "w") scales by the height ratio, and height missing
            // scales by the width ratio. For example, an 800x600 source with size 0x300 gives
            // nPercentH 0.5, so the result is 400x300.
            if (!optimize && strOptimize != null)
            {
                if (strOptimize == "w")
                {
                    nPercent = nPercentH;
                }
                else
                {
                    nPercent = nPercentW;
                }
            }
            else if (!optimize && strOptimize == null)
            {
                // With both dimensions given, the larger ratio wins, so the result covers the box
                // and may overflow one side. For example, 800x600 into 400x400 gives ratios 0.5
                // and 0.667, so the result is 533x400.
                if (nPercentW > nPercentH)
                    nPercent = nPercentW;
                else
                    nPercent = nPercentH;
            }

            //New Width  
            int destWidth = (int)(sourceWidth * nPercent);
            //New Height  
            int destHeight = (int)(sourceHeight * nPercent);


            Bitmap b = new Bitmap(destWidth, destHeight);
            Graphics g = Graphics.FromImage(b);
            g.InterpolationMode = InterpolationMode.HighQualityBicubic;
            // Draw image with new width and height  
            g.DrawImage(imgToResize, 0, 0, destWidth, destHeight);
            g.Dispose();
            return b;
        }


        public static byte[] GetResizedImage(string path, int width, int height)
        {
            var original = new Bitmap(path);
            double origHeight = original.Height;
            double origWidth = original.Width;

            double scaleFactor = 1;

            // Width takes precedence over height, and with neither positive the scale stays 1. For
            // example, 1000x500 with width 200 gives a factor of 0.2, so the result is 200x100.
            if (width > 0)
            {
                scaleFactor = width / origWidth;
            }
            else if (height > 0)
            {
                scaleFactor = height / origHeight;
            }

            var memStream = new MemoryStream();
            var resizedBmp = new Bitmap((int)(origWidth * scaleFactor), (int)(origHeight * scaleFactor));


            var canvas = Graphics.FromImage(resizedBmp);
            // Painting white first means transparent areas of the source come out white in the
            // saved bytes.
            canvas.Clear(Color.White);
            canvas.DrawImage(original, new Rectangle(0, 0, (int)(scaleFactor * origWidth), (int)(scaleFactor * origHeight)), new Rectangle(0, 0, (int)origWidth, (int)origHeight), GraphicsUnit.Pixel);
            // The output format follows the file extension, not the decoded format of the bitmap.
            resizedBmp.Save(memStream, GetImageFormat(path));
            canvas.Dispose();
            resizedBmp.Dispose();
            original.Dispose();

            return memStream.ToArray();
        }
        public static ImageFormat GetImageFormat(string path)
        {
            string extension = Path.GetExtension(path);

            // The match is case-sensitive, so any extension not listed exactly here, ".jpeg"
            // included, is encoded as Jpeg.
            switch (extension)
            {
                case ".bmp":
                    return ImageFormat.Bmp;
                case ".gif":
                    return ImageFormat.Gif;
                case ".jpg":
                case ".jfif":
                    return ImageFormat.Jpeg;
                case ".png":
                    return ImageFormat.Png;
                default:
                    return ImageFormat.Jpeg;
            }
        }

        #endregion
        #region Private Methods

        public static string GetImageUrl(string controllerName, string moduleNamespace, string propertyIdName, string propertyDataName, string propertyFileTypeName, string propertySizeName,
            string propertyIdValue, string modelPathType, int? w, int? h, My.ContextRequest contextRequest)
        {
            // Only the scheme and host, or Web.Urls.GetHome() when no HTTP request is available,
            // are written to the result.
            StringBuilder sb = new StringBuilder();

            // valida request context
            if (contextRequest.HttpContext != null && contextRequest.HttpContext.Request != null)
            {
                sb.Append(contextRequest.HttpContext.Request.Scheme);
                sb.Append("://" + contextRequest.HttpContext.Request.Host.ToString());
            }
            else
            {
                sb.Append(Web.Urls.GetHome());
            }

            return sb.ToString();
        }

        public static ImageFormat GetImageFormat(Image img)
        {
            // RawFormat is compared against each known format in turn, and anything unmatched is
            // reported as Wmf.
            if (img.RawFormat.Equals(ImageFormat.Jpeg))
            {
                return ImageFormat.Jpeg;
            }
            else if (img.RawFormat.Equals(ImageFormat.Bmp))
            {
                return ImageFormat.Bmp;
            }
            else if (img.RawFormat.Equals(ImageFormat.Png))
            {
                return ImageFormat.Png;
            }
            else if (img.RawFormat.Equals(ImageFormat.Emf))
            {
                return ImageFormat.Emf;
            }
            else if (img.RawFormat.Equals(ImageFormat.Exif))
            {
                return ImageFormat.Exif;
            }
            else if (img.RawFormat.Equals(ImageFormat.Gif))
            {
                return ImageFormat.Gif;
            }
            else if (img.RawFormat.Equals(ImageFormat.Icon))
            {
                return ImageFormat.Icon;
            }
            else if (img.RawFormat.Equals(ImageFormat.MemoryBmp))
            {
                return ImageFormat.MemoryBmp;
            }
            else if (img.RawFormat.Equals(ImageFormat.Tiff))
            {
                return ImageFormat.Tiff;
            }
            else
            {
                return ImageFormat.Wmf;
            }
        }
        public static Image CropImage(Image Image, int Height, int Width, ImageFormat imageFormat)
        {
            // The crop is centred by offsetting half the excess on each axis. For example, an
            // 800x600 image cropped to 400x400 starts at X 200 and Y 100. When the image is
            // smaller than the target, the offset stays 0.
            int YPosition_temp = Image.Size.Height - Height;
            int YPosition = 0;
            if (YPosition_temp > 0) { YPosition = YPosition_temp / 2; }

            int XPosition_temp = Image.Size.Width - Width;
            int XPosition = 0;
            if (XPosition_temp > 0) { XPosition = XPosition_temp / 2; }

            return CropImage(Image, Height, Width, XPosition, YPosition, imageFormat);
        }

        public static Image CropImage(Image Image, int Height, int Width, int StartBrasaRen, int StartAtY, ImageFormat imageFormat)
        {
            MemoryStream IStream = null;

            try
            {
                // The requested size is clamped to the image, so the source rectangle never
                // extends past its edges.
                if (Image.Height < Height) { Height = Image.Height; }
                if (Image.Width < Width) { Width = Image.Width; }

                // The new bitmap keeps the source pixel format and has its resolution set to 72
                // dpi.
                Bitmap Tilt = new Bitmap(Width, Height, Image.PixelFormat);
                Tilt.SetResolution(72, 72);

                Graphics graphics = Graphics.FromImage(Tilt);
                graphics.SmoothingMode = SmoothingMode.AntiAlias;
                graphics.InterpolationMode = InterpolationMode.HighQualityBicubic;
                graphics.PixelOffsetMode = PixelOffsetMode.HighQuality;
                // The source rectangle starting at (StartBrasaRen, StartAtY) with the clamped size
                // is drawn onto the whole new bitmap at 1:1 pixel scale.
                graphics.DrawImage(Image, new Rectangle(0, 0, Width, Height), StartBrasaRen, StartAtY, Width, Height, GraphicsUnit.Pixel);


                IStream = new MemoryStream();

                Tilt.Save(IStream, imageFormat);
                // The caller's Image is disposed here, so callers must not use the instance they
                // passed in after this call.
                Image.Dispose(); // remove image from memory
                Tilt.Dispose();
                graphics.Dispose();
                // Image.FromStream needs its stream kept open for the life of the returned image,
                // which is why IStream is not disposed.
                return Image.FromStream(IStream);
            }
            catch (System.Exception ex)
            {
                // Any failure is rethrown as a plain Exception that carries only the original
                // message.
                throw new System.Exception("Error cropping image, the error was: " + ex.Message);
            }
        }
        /// <summary>
        /// Maps an extension to a content-type string, returning an empty string for anything not
        /// listed.
        /// </summary>
        private static string GetContentType(string path)
        {
            string ext = Path.GetExtension(path);

            switch (ext)
            {
                case ".bmp":
                    return "Image/bmp";
                case ".gif":
                    return "Image/gif";
                case ".jpg":
                    return "Image/jpeg";
                case ".png":
                    return "Image/png";
                case ".jfif":
                    return "Image/jpeg";
                default:
                   
                    return "";
            }
        }
        #endregion
    }
}
