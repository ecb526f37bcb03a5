/*
 * Defers fetching a page from a paginator until one of its members is first read, then keeps that
 * page for later reads.
 */
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Media.Media3D;

namespace Sollavo.Runtime.Controls.Datagrid.Printing
{
	internal class DocumentPageProxy: DocumentPage
	{
		private readonly DocumentPaginator _paginator;
		private readonly int               _pageNumber;

		private DocumentPage _page;

		/// <summary>
		/// The base page is built without a visual; the overridden members forward to the real page
		/// instead.
		/// </summary>
		public DocumentPageProxy(DocumentPaginator paginator, int pageNumber)
			: base(null)
		{
			_paginator  = paginator;
			_pageNumber = pageNumber;
		}

		public override Visual Visual
		{
			get { return GetPage().Visual; }
		}

		public override Size Size
		{
			get { return GetPage().Size; }
		}

		public override Rect BleedBox
		{
			get { return GetPage().BleedBox; }
		}

		public override Rect ContentBox
		{
			get { return GetPage().ContentBox; }
		}

		/// <summary>
		/// Disposes the fetched page as well, but only if it was ever loaded.
		/// </summary>
		public override void Dispose()
		{
			base.Dispose();

			if (_page != null)
				_page.Dispose();
		}

		private DocumentPage GetPage()
		{
			// The first call asks the paginator for the page; later calls reuse the stored one.
			return _page ?? (_page = _paginator.GetPage(_pageNumber));
		}
	}
}
