/*
 * Holds, for one presentation type, two scope-keyed lists: the command view lists and the items
 * controls that show them. Both lists are created lazily as SortableObservableCollections, and
 * each add appends an entry, then raises an event carrying the added data.
 * PresentationBindingBehavior feeds it the view list first and then the control for the same
 * scope.
 */
namespace Sollavo.Runtime.Windows
{
	using Sollavo.Core.Collections;
	using Sollavo.Core;
	using System;
	using System.Linq;
	using System.Windows.Controls;
	using System.Collections.Generic;

	public class PresentationTypeScope
	{
		public class CommandViewAddedEventArgs : EventArgs
		{
			public String Scope { get; set; }
			public IEnumerable<SollavoCommandView> SourceList { get; set; }
			public CommandPresentationType CommandType { get; set; }
		}

		/// <summary>
		/// Both stay null until the matching property is first read.
		/// </summary>
		private IEnumerable<DefaultItem<string, IEnumerable<SollavoCommandView>>> _scopeCommandViews;
		private IEnumerable<DefaultItem<string, ItemsControl>> _scopeUiElements;

		/// <summary>
		/// Starting each event with an empty delegate lets the Add methods raise it without a null
		/// check.
		/// </summary>
		public event EventHandler<EventArgs<CommandViewAddedEventArgs>> CommandViewAdded = delegate { };
		public event EventHandler<EventArgs<DefaultItem<string, ItemsControl>>> ItemsControlAdded = delegate { };

		public PresentationTypeScope(CommandPresentationType type)
		{
			PresentationType = type;
		}

		public CommandPresentationType PresentationType { get; private set; }

		/// <summary>
		/// The Add methods cast this property back to SortableObservableCollection, which holds
		/// because only this lazy creation ever sets the field.
		/// </summary>
		public IEnumerable<DefaultItem<string, IEnumerable<SollavoCommandView>>> ScopeCommandViews => _scopeCommandViews ?? (_scopeCommandViews = new SortableObservableCollection<DefaultItem<string, IEnumerable<SollavoCommandView>>>());

		public IEnumerable<DefaultItem<string, ItemsControl>> ScopeItemControls
		{
			get
			{
				if (_scopeUiElements == null)
				{
					_scopeUiElements = new SortableObservableCollection<DefaultItem<string, ItemsControl>>();
				}
				return _scopeUiElements;
			}
		}

		/// <summary>
		/// Uses exact, case-sensitive string equality and walks every entry, unlike the
		/// case-insensitive scope match in InputBindingBehavior.
		/// </summary>
		public bool ContainsCommandViewKey(string scope)
		{
			return ScopeCommandViews.Count(p => p.Source1 == scope) > 0;
		}

		/// <summary>
		/// No duplicate check is made, so adding "main" twice gives two entries. The event fires
		/// after the add, so handlers already find the item in the list. The type argument is
		/// passed through and need not equal PresentationType.
		/// </summary>
		public void AddCommandView(string scope, CommandPresentationType type, IEnumerable<SollavoCommandView> sourceList)
		{
			var scopeCommands = ScopeCommandViews as SortableObservableCollection<DefaultItem<string, IEnumerable<SollavoCommandView>>>;
			var item = new DefaultItem<string, IEnumerable<SollavoCommandView>>(scope, sourceList);
			scopeCommands.Add(item);
			var args = new CommandViewAddedEventArgs()
			{
				Scope = scope,
				CommandType = type,
				SourceList = sourceList
			};
			this.CommandViewAdded(this, new EventArgs<CommandViewAddedEventArgs>(args));
		}

		/// <summary>
		/// Same pattern as AddCommandView: append, then raise ItemsControlAdded with the stored
		/// pair.
		/// </summary>
		public void AddItemControl(string scope, ItemsControl control)
		{
			var scopeItemControls = ScopeItemControls as SortableObservableCollection<DefaultItem<string, ItemsControl>>;
			var item = new DefaultItem<string, ItemsControl>(scope, control);
			scopeItemControls.Add(item);
			this.ItemsControlAdded(this, new EventArgs<DefaultItem<string, ItemsControl>>(item));
		}
	}
}
