/*
 * An observable, sortable list of command views whose indexer returns the first view whose Name
 * matches by EqualsIgnoreCase, or null.
 */
using System;
using System.Linq;
using Sollavo.Core.Collections;

namespace Sollavo.Runtime.Windows
{
	public class SollavoCommandViewCollection : SortableObservableCollection<SollavoCommandView>
	{
		public SollavoCommandView this[string name]
		{
			get
			{
				return this.FirstOrDefault(x => x.Name.EqualsIgnoreCase(name));
			}
		}
	}
}
