/*
 * Loads an image stored as a resource in an assembly and wraps it in a WPF Image control.
 * GetEmbeddedImage builds a pack URI from the assembly's simple name and the resource path.
 * CreateImage then loads the bitmap through CreateBitmapImage and sizes the control to the
 * bitmap's pixel width.
 */
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace System.Reflection
{
    public static class AssemblyExtensions
    {
        public static Image GetEmbeddedImage(this Assembly asm, string pathAndNameForReference)
        {
            if (pathAndNameForReference == null)
                return null;

            if (asm == null)
                return null;

			try
			{
				var uri = new Uri(string.Format("pack://application:,,,/{0};component/{1}", asm.GetName().Name, pathAndNameForReference));
				return CreateImage(uri);
			}
			catch (UriFormatException)
			{
				// Only a malformed URI yields null here; errors raised while loading the bitmap
				// still propagate.
				return null;
			}
        }

	    private static Image CreateImage(Uri uri)
		{
			var bi = CreateBitmapImage(uri);
			var image = new Image { Source = bi };
			if (bi != null)
				image.Width = bi.PixelWidth;
			RenderOptions.SetBitmapScalingMode(image, BitmapScalingMode.NearestNeighbor);
			return image;
		}

        private static BitmapImage CreateBitmapImage(Uri uri)
        {
            if (uri == null)
                return null;

            BitmapImage imageSource = new BitmapImage();
            imageSource.BeginInit();
            imageSource.UriSource = uri;
            imageSource.EndInit();

            return imageSource;
        }
    }
}
