/*
 * Represents one printed page as its print options plus a map from each printable item to its
 * offset on the page. The page owns its items and disposes each of them when it is disposed
 * explicitly.
 */
using System;
using System.Collections.Generic;
using System.Windows;

namespace Sollavo.Runtime.Printing.Models
{
    public class DocumentPaginatorPage : IDocumentPage, IDisposable
    {
        private bool _disposed;
        private Dictionary<IPrintableItem, Point> _items;

        public DocumentPaginatorPage(PrintOptions printOptions)
        {
            PrintOptions = printOptions;
            _items = new Dictionary<IPrintableItem, Point>();
        }

        ~DocumentPaginatorPage()
        {
            Dispose(false);
        }

        /// <summary>
        /// Each item can be added only once, because Dictionary.Add throws ArgumentException on a
        /// duplicate key; after disposal _items is null, so this call throws.
        /// </summary>
        public void AddPrintableItem(IPrintableItem item, Point offset)
        {
            _items.Add(item, offset);
        }

        public PrintOptions PrintOptions { get; set; }

        public IEnumerable<KeyValuePair<IPrintableItem, Point>> Items => _items;

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// The finalizer passes false, which only sets the flag, so items are disposed only through
        /// an explicit Dispose call.
        /// </summary>
        public void Dispose(bool disposing)
        {
            if (_disposed)
            {
                return;
            }

            if (disposing)
            {
                // Dispose managed state (managed objects)
                foreach (var item in _items.Keys)
                {
                    item.Dispose();
                }

                _items.Clear();

                _items = null;
                PrintOptions = null;
            }

            _disposed = true;
        }
    }
}
