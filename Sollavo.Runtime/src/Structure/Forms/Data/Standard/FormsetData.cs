/*
 * Roots a uniform-id hierarchy: it has no parent navigator, and its children are forms keyed by
 * FormKey and formset-level named cells. Each of these lives in a dictionary that builds entries
 * on demand and marks the formset modified through callbacks. The modified flag is raised by those
 * callbacks and by child forms, and ClearModified cascades down to every form. The formset doubles
 * as its own metadata provider, which reports empty until the first GetOrCreateItem creates the
 * real dictionary. It is also a variable set whose variables are named cells under the
 * "FormsetVar." prefix.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using Sollavo.Core.Collections;
using Sollavo.Core.Metadata;
using Sollavo.Core.Values;
using Sollavo.Runtime.Calculation.Values;
using Sollavo.Runtime.Structure.Forms.Client;
using Sollavo.Runtime.Structure.Forms.Common;
using Sollavo.Runtime.Structure.Forms.StoredFormset;
using Sollavo.Runtime.UniformIds;
using Sollavo.Runtime.UniformIds.Implementation;

namespace Sollavo.Runtime.Structure.Forms.Data.Standard
{
	public class FormsetData : NavigableBase<string>, IFormsetData, ISupportsKeyChange<string>, IItemProvider<MetadataKey, IMetadataValue>
	{
		private IItemProvider<Variant, IAttachment> _attachments;
		private readonly IItemProvider<FormKey, IFormData> _forms;
		private readonly IItemProvider<string, INamedCellData<IFormsetData, string>> _namedCells;
		private string _id;
		private IItemProvider<MetadataKey, IMetadataValue> _metadata;
		private bool _modified;
		private Queue<StackTrace> _changes;


		/// <summary>
		/// Leaves the form and named-cell dictionaries null; ClearModified checks Forms for that
		/// case.
		/// </summary>
		public FormsetData()
		{}

		public FormsetData(string name) : this(name, new EmptyItemProvider<Variant, IAttachment>()) {}

		public FormsetData(string name, IEqualityComparer<FormKey> formKeyComparer) : this(name, new EmptyItemProvider<Variant, IAttachment>(), formKeyComparer) {}

		/// <summary>
		/// Matches form keys with DefaultFormKeyComparer.Instance.
		/// </summary>
		public FormsetData(string name, IItemProvider<Variant, IAttachment> attachments) : this(name, attachments, DefaultFormKeyComparer.Instance) { }

		public FormsetData(string name, IItemProvider<Variant, IAttachment> attachments, IEqualityComparer<FormKey> formKeyComparer)
		{
			if (attachments == null)
			{
				throw new ArgumentNullException("attachments", "attachments is null.");
			}

			_id = name;
			// The factory CreateForm calls SetModified, and the extra delegate does the same
			// whatever item it is given.
			_forms = new DictionaryItemProvider2<FormKey, FormData>(
				formKeyComparer,
				CreateForm,
				unused => SetModified());
			_namedCells = new DictionaryItemProvider2<string, INamedCellData<IFormsetData, string>>(
				CreateCell, unused => SetModified());
			_attachments = attachments;
			// A new formset starts unmodified, even though each form it creates starts modified.
			_modified = false;
		}


		public IItemProvider<string, INamedCellData<IFormsetData, string>> Cells
		{
			get { return _namedCells; }
		}

		public IItemProvider<FormKey, IFormData> Forms
		{
			get { return _forms; }
		}

		public IItemProvider<Variant, IAttachment> Attachments
		{
			get { return _attachments; }
			set { _attachments = value; }
		}


		public bool Modified
		{
			get { return _modified; }
		}

		/// <summary>
		/// Clears the formset's own flag first, then cascades to every form currently in the
		/// collection.
		/// </summary>
		public void ClearModified()
		{
			_modified = false;
			if (Forms == null)
				return;

			foreach (IFormData item in Forms.Items)
			{
				item.ClearModified();
			}
		}

		/// <summary>
		/// Returns the parent entity of this object in the uniform id hierarchy.
		/// </summary>
		public override INavigableByUniformId ParentNavigator
		{
			get { return null; }
		}

		public override IHasUniformId GetChild(IUniformIdSegment segment)
		{
			// Forms and the form set's named cells are the children; any other axis throws.
			switch ((FormsetDomainAxes)segment.Axis.AxisId)
			{
				case FormsetDomainAxes.Form:
					return _forms.GetChild(segment);
				case FormsetDomainAxes.NamedCell:
					return _namedCells.GetChild(segment);
				default:
					throw new ArgumentOutOfRangeException("segment", "Invalid Axis");
			}
		}

		/// <summary>
		/// Gets the Id of this object, used to uniquely indentify in its 
		/// container during the lifetime of the container.
		/// </summary>
		public override string Id
		{
			get { return _id; }
		}

		/// <summary>
		/// Idempotent and local: it raises only this formset's flag and notifies no other object.
		/// </summary>
		public void SetModified()
		{
			if (_modified)
				return;

			_modified = true;
		}

		/// <summary>
		/// Until the first GetOrCreateItem, returns the formset itself, whose explicit
		/// implementations below act as an empty provider. After that, it returns the created
		/// dictionary directly.
		/// </summary>
		public IItemProvider<MetadataKey, IMetadataValue> MetadataValues
		{
			get { return _metadata ?? this; }
		}

		[Conditional("DEBUGCHANGES")]
		private void DebugModifiedChange()
		{
			var stackTrace = new StackTrace(1, true);   // StackFrame[0] = DebugModifiedChange
			if (_changes == null)
			{
				_changes = new Queue<StackTrace>();
			}
			_changes.Enqueue(stackTrace);
		}

		[Conditional("DEBUGCHANGES")]
		private void DebugClearModified()
		{
			if (_changes != null)
			{
				_changes.Clear();
			}
		}

		#region Implementation of IMetadataItemProvider

		/// <summary>
		/// Each member forwards to _metadata when it exists and otherwise reports empty: zero
		/// count, empty sequences, a null item, and false from ChangeKey and Delete.
		/// </summary>
		int IItemProvider<MetadataKey, IMetadataValue>.Count
		{
			get { return _metadata?.Count ?? 0; }
		}

		IEnumerable<IMetadataValue> IItemProvider<MetadataKey, IMetadataValue>.Items
		{
			get { return _metadata?.Items ?? Enumerable.Empty<IMetadataValue>(); }
		}

		IEnumerable<IMetadataValue> IItemProvider<MetadataKey, IMetadataValue>.SortedItems
		{
			get { return _metadata?.SortedItems ?? Enumerable.Empty<IMetadataValue>(); }
		}

		public bool IsReadOnly
		{
			get { return false; }
		}

		IMetadataValue IItemProvider<MetadataKey, IMetadataValue>.GetItem(MetadataKey key)
		{
			return _metadata?.GetItem(key);
		}

		/// <summary>
		/// The only member that creates the dictionary; the others only read _metadata. New items
		/// are MetadataValueWithModifiedSupport instances bound to this formset.
		/// </summary>
		IMetadataValue IItemProvider<MetadataKey, IMetadataValue>.GetOrCreateItem(MetadataKey key, out bool created)
		{
			if (_metadata == null)
			{
				_metadata = new DictionaryItemProvider<MetadataKey, IMetadataValue>(
					CreateMetadataItem,
					ChangeMetadataItemKey,
					OnDeleteMetadataItem);
			}
			return _metadata.GetOrCreateItem(key, out created);
		}

		bool IItemProvider<MetadataKey, IMetadataValue>.ChangeKey(MetadataKey oldKey, MetadataKey newKey)
		{
			return _metadata?.ChangeKey(oldKey, newKey) == true;
		}

		bool IItemProvider<MetadataKey, IMetadataValue>.Delete(MetadataKey key)
		{
			return _metadata?.Delete(key) == true;
		}

		#endregion

		#region Implementation of ISupportsKeyChange<string>

		// Only used internally by a document that contains formsets
		// to keep the index keys up-to-date.
		[SuppressMessage("Microsoft.Design", "CA1033:InterfaceMethodsShouldBeCallableByChildTypes", Justification = "Explicitly implemented for internal use only.")]
		void ISupportsKeyChange<string>.ChangeKey(string newKey)
		{
			_id = newKey;
		}

		#endregion

		private INamedCellData<IFormsetData, string> CreateCell(string key)
		{
			return new NamedCellData<IFormsetData, string>(this, key);
		}

		/// <summary>
		/// Creating a form flags the formset as modified.
		/// </summary>
		private FormData CreateForm(FormKey key)
		{
			SetModified();
			return new FormData(this, key);
		}

		protected override UniformIdAxis GetUniformIdAxis()
		{
			return FormsetUniformIdAxis.Formset;
		}

		private IMetadataValue CreateMetadataItem(MetadataKey key)
		{
			return new MetadataValueWithModifiedSupport(this, key);
		}

		/// <summary>
		/// Renames only values that implement ISupportsKeyChange&lt;MetadataKey&gt;; other values
		/// are left unchanged.
		/// </summary>
		private static void ChangeMetadataItemKey(IMetadataValue value, MetadataKey newKey)
		{
			var keyChanger = value as ISupportsKeyChange<MetadataKey>;
			keyChanger?.ChangeKey(newKey);
		}

		/// <summary>
		/// Deleting a metadata item counts as a change to the formset.
		/// </summary>
		private void OnDeleteMetadataItem(IMetadataValue value)
		{
			SetModified();
		}

		/// <summary>
		/// Returns the formset itself; the members below build variables on top of the named cells.
		/// </summary>
		public IVariableSet VarSet
		{
			get { return this; }
		}

		public int Count
		{
			get { return Names.Count(); }
		}

		/// <summary>
		/// Strips the prefix, so "FormsetVar.Rate" is listed as "Rate". Count re-enumerates this
		/// sequence on every call.
		/// </summary>
		public IEnumerable<string> Names
		{
			get { return _namedCells.Items.Where(nv => nv.Id.StartsWith(FormsetVariableScope)).Select(nv => nv.Id.Remove(0, FormsetVariableScope.Length)); }
		}

		/// <summary>
		/// Returns RuntimeValue.Unset when no cell exists for the prefixed name.
		/// </summary>
		public RuntimeValue GetVariable(string name)
		{
			var nv = _namedCells.GetItem(PrefixFormsetVarName(name), false);
			return nv == null ? RuntimeValue.Unset : RuntimeValue.FromVariant(nv.Value);
		}

		/// <summary>
		/// Writing through the cell's Value setter can mark the formset modified and update the
		/// cell's override metadata.
		/// </summary>
		public void SetVariable(string name, RuntimeValue value)
		{
			var nv = _namedCells.GetItem(PrefixFormsetVarName(name), true);
			nv.Value = value.AsVariant;
		}

		public bool HasVariable(string name)
		{
			return _namedCells.HasItem(PrefixFormsetVarName(name));
		}

		public void RemoveVariable(string name)
		{
			_namedCells.Delete(PrefixFormsetVarName(name));
		}


		private const string FormsetVariableScope = "FormsetVar.";

		/// <summary>
		/// "Rate" becomes "FormsetVar.Rate"; a name that already carries the prefix, in any case,
		/// is kept as is.
		/// </summary>
		private static string PrefixFormsetVarName(string name)
		{
			return name.StartsWith(FormsetVariableScope, StringComparison.OrdinalIgnoreCase) ? name : FormsetVariableScope + name;
		}
	}
}
