/*
 * Presents several paginators as one document whose page numbers run through them in order. The
 * page count starts as one per paginator and grows as each paginator is paged for the first time.
 * A requested page is returned as a lazy proxy into the paginator that holds it. Paginators that
 * are passed over are disposed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Documents;

namespace Sollavo.Runtime.Controls.Datagrid.Printing
{
	public class DocumentPaginatorMerger: DocumentPaginator, IDetailDocumentPaginatorSource
	{
		private readonly IEnumerable<DocumentPaginator>   _documentPaginators;
		private int								          _pageCount;

		/// <summary>
		/// Rejects null or empty input with ArgumentNullException; the given page size is later
		/// pushed to each paginator before its pages are counted.
		/// </summary>
		public DocumentPaginatorMerger(IEnumerable<DocumentPaginator> documentPaginators, Size pageSize)
		{
			if (documentPaginators.IsNullOrEmpty())
				throw new ArgumentNullException("documentPaginators argument cannot be null or empty.");

			_documentPaginators = documentPaginators;
			PageSize            = pageSize;
		}

		public override DocumentPage GetPage(int pageNumber)
		{
			if (_documentPaginators.IsNullOrEmpty())
				return null;

			// The requested number is reduced by each skipped paginator's page count until it
			// falls inside one of them; past the end, null is returned.
			var adjustedPageNumber          = pageNumber;
			DocumentPage documentPage       = null;

			foreach (var documentPaginator in _documentPaginators)
			{
				using (MemoryHelper.RelieveMemoryPressure())
				{
					// On its first visit a paginator gets this page size and counts its pages, and
					// the total grows by that count less the one page it had already been counted
					// as. With three paginators (start count 3), a first paginator of 5 pages
					// raises the total to 7.
					if (documentPaginator.PageCount <= 0)
					{
						documentPaginator.PageSize = PageSize;
						documentPaginator.ComputePageCount();
						_pageCount                += documentPaginator.PageCount - 1;
					}

					if (adjustedPageNumber < documentPaginator.PageCount)
					{
						documentPage       = new DocumentPageProxy(documentPaginator, adjustedPageNumber);
						break;
					}

					// The page wasn't in this paginator, so its pages are skipped. Example: asking
					// for page 6 with a first paginator of 5 pages leaves page 1 to be found in
					// the next one.
					adjustedPageNumber -= documentPaginator.PageCount;
					var disposable      = documentPaginator as IDisposable;
					if (disposable != null)
						disposable.Dispose();
				}
			}

			return documentPage;
		}

		public override void ComputePageCount()
		{
			// Counts one page per paginator; GetPage replaces each guess with the real count as it
			// goes.
			_pageCount = _documentPaginators.Count();
		}

		public override bool IsPageCountValid
		{
			get
			{
				if (!_documentPaginators.IsNullOrEmpty())
				{
					// Valid only when every inner paginator reports a valid count.
					return _documentPaginators.All(documentPaginator => documentPaginator.IsPageCountValid);
				}
				return false;
			}
		}

		public override int PageCount
		{
			get
			{
				return _pageCount;
			}
		}

		public override Size PageSize
		{
			get;
			set;
		}

		public override IDocumentPaginatorSource Source
		{
			get
			{
				// The source is taken from the first inner paginator.
				return _documentPaginators.First().Source;
			}
		}

		public DocumentPaginator DocumentPaginator
		{
			get
			{
				// Returns itself, so the merger acts as its own paginator source.
				return this;
			}
		}

		public string Title { get; set; }

		public void Dispose()
		{
			if (_documentPaginators.IsNullOrEmpty())
				return;

			_documentPaginators.ForEach(d =>
										{
											var  dispose = d as IDisposable;
											if (dispose != null)
												dispose.Dispose();
										});
		}
	}
}
