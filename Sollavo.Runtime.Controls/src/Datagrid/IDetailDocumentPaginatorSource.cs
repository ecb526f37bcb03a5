/*
 * Combines a WPF paginator source with IDisposable and a read-only Title string.
 */
using System;
using System.Windows.Documents;

namespace Sollavo.Runtime.Controls.Datagrid
{
	public interface IDetailDocumentPaginatorSource : IDocumentPaginatorSource, IDisposable
	{
		string Title { get; }
	}
}
