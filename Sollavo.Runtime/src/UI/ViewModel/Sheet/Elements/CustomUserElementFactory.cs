using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Sollavo.Runtime.Presentation;
using Sollavo.Runtime.Presentation.Layout;
using Sollavo.Runtime.Presentation.Layout.Paginator;

namespace Sollavo.Runtime.UI.ViewModel.Sheet.Elements
{
    /// <summary>
    /// Makes the elements a user places on a sheet, and converts them to and from the byte arrays
    /// stored per sheet in the form's custom user data.
    /// </summary>
    public static class CustomUserElementFactory
    {
        public static ICustomUserElement Create(CellPresentationType type)
        {
            return new CustomUserElement(type);
        }

        /// <summary>
        /// One element per stored byte array; no stored data gives null.
        /// </summary>
        public static IEnumerable<ICustomUserElement> CreateFrom(IEnumerable<byte[]> data)
        {
            if (data == null)
                return null;
            return data.Select(bytes => (ICustomUserElement)BinaryFormatterExtensions.Deserialize(bytes)).ToList();
        }

        public static IEnumerable<byte[]> CreateTo(IEnumerable<ICustomUserElement> elements)
        {
            return elements.Select(element => BinaryFormatterExtensions.Serialize(element)).ToList();
        }

        /// <summary>
        /// The elements as printable sheet items of type T. An image element becomes a
        /// <see cref="GraphicImageSheetItem"/> at the element's place and size; elements that give
        /// no item of type T are skipped.
        /// </summary>
        public static IEnumerable<T> ConvertTo<T>(IEnumerable<ICustomUserElement> elements) where T : ISheetItem
        {
            return elements.Select(ToSheetItem).OfType<T>().ToList();
        }

        private static ISheetItem ToSheetItem(ICustomUserElement element)
        {
            if (element.Type != CellPresentationType.Graphic)
                return null;
            var image = new LayedOutGraphicImage(null)
            {
                TopLeft = new Point(element.X, element.Y),
                Width = element.Width,
                Height = element.Height,
                Source = element.Data
            };
            return new GraphicImageSheetItem(image);
        }
    }
}
