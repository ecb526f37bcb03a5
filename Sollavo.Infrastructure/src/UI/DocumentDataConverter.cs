using System;
using System.Globalization;
using System.IO;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Markup;

namespace Sollavo.Infrastructure.UI
{
    /// <summary>
    /// Turns a text element's stored data, the XAML of its FlowDocument (as InsertTextFieldPlugin
    /// writes it), into the document and back. No data gives no document, and no document no data.
    /// </summary>
    public class DocumentDataConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var data = value as byte[];
            if (data == null || data.Length == 0)
            {
                return null;
            }

            using (var stream = new MemoryStream(data))
            {
                return XamlReader.Load(stream) as FlowDocument;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var document = value as FlowDocument;
            if (document == null)
            {
                return null;
            }

            using (var stream = new MemoryStream())
            {
                XamlWriter.Save(document, stream);
                return stream.ToArray();
            }
        }
    }
}
