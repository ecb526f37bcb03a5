/*
 * Wraps another paginator to attach a display name and forwards pages, counts, size and source
 * unchanged, so the wrapper can stand in wherever the inner paginator was used.
 */
namespace Sollavo.Runtime.Printing.Services
{
    using System;
    using System.Windows;
    using System.Windows.Documents;

    public class NamedDocumentPaginatorDecorator : DocumentPaginator
    {
        private readonly DocumentPaginator _inner;

        public string Name { get; private set; }

        public NamedDocumentPaginatorDecorator(DocumentPaginator source, string name)
        {
            if (source == null)
            {
                throw new ArgumentNullException("DocumentPaginator source argument can not be null.");
            }

            _inner = source;
            Name = name;
        }

        public override DocumentPage GetPage(int pageNumber)
        {
            return _inner.GetPage(pageNumber);
        }

        public override bool IsPageCountValid
        {
            get { return _inner.IsPageCountValid; }
        }

        public override int PageCount
        {
            get { return _inner.PageCount; }
        }

        public override Size PageSize
        {
            get
            {
                return _inner.PageSize;
            }
            set
            {
                // Setting the size changes the inner paginator's PageSize too, because no copy is
                // kept here.
                _inner.PageSize = value;
            }
        }

        public override IDocumentPaginatorSource Source
        {
            // Reports the inner paginator's source, not this wrapper.
            get { return _inner.Source; }
        }

        public override string ToString()
        {
            // Anything that formats the paginator as text shows the name; a null name gives null.
            return Name;
        }
    }
}
