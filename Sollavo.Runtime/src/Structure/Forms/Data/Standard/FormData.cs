/*
 * Holds one form instance inside a formset. Its sheets and named cells live in two
 * case-insensitive dictionaries that build entries on demand through CreateSheet and CreateCell,
 * and uniform-id navigation dispatches to them by axis. The form is also its own variable set:
 * each variable is stored as a named cell whose key carries the "FormVar." prefix, so variables
 * and ordinary named cells share one collection. Marking the form modified also marks the parent
 * formset, while clearing the flag touches only this form.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using Sollavo.Core;
using Sollavo.Core.Collections;
using Sollavo.Core.Metadata;
using Sollavo.Core.Values;
using Sollavo.Runtime.Calculation.Values;
using Sollavo.Runtime.Structure.Forms.Common;
using Sollavo.Runtime.Structure.Forms.Masters;
using Sollavo.Runtime.UniformIds;

namespace Sollavo.Runtime.Structure.Forms.Data.Standard
{
	public class FormData : NavigableChildBaseWithMetadata<IFormsetData, string, FormKey>, IFormData
	{
		private readonly IItemProvider<string, INamedCellData<IFormData, FormKey>> _namedCells;
		private readonly IItemProvider<string, ISheetData> _sheets;
		private FormMasterId _formMasterId = FormMasterId.CreateDefault();
		private FormKey _id;
		private bool _modified;
		private Queue<StackTrace> _changes;

		public FormData(IFormsetData parent, FormKey key)
			: base(parent)
		{
			_id = key;
			_sheets = new DictionaryItemProvider2<string,SheetData>(StringComparer.OrdinalIgnoreCase, CreateSheet);
			_namedCells = new DictionaryItemProvider2<string, INamedCellData<IFormData,FormKey>>(
				StringComparer.OrdinalIgnoreCase,
				CreateCell);
			// A newly constructed form starts out modified, unlike a new formset, which starts
			// clear.
			_modified = true;
		}

		/// <summary>
		/// Name and InstanceId read through Id, so they follow any key change made via ChangeKey.
		/// </summary>
		public string Name
		{
			get { return Id.Name; }
		}

		public int InstanceId
		{
			get { return Id.InstanceId; }
		}

		public FormMasterId MasterId
		{
			get { return _formMasterId; }
			set { _formMasterId = FormMasterId.Create(value); }
		}

		public IItemProvider<string, INamedCellData<IFormData, FormKey>> Cells
		{
			get { return _namedCells; }
		}

		public IItemProvider<string, ISheetData> Sheets
		{
			get { return _sheets; }
		}


		/// <summary>
		/// Casts the segment's axis id to FormsetDomainAxes. Sheet resolves in the sheet dictionary
		/// and GlobalName in the named-cell dictionary; any other axis throws
		/// ArgumentOutOfRangeException.
		/// </summary>
		public override IHasUniformId GetChild(IUniformIdSegment segment)
		{
			switch ((FormsetDomainAxes) segment.Axis.AxisId)
			{
				case FormsetDomainAxes.Sheet:
					return _sheets.GetChild(segment);
				case FormsetDomainAxes.GlobalName:
					return _namedCells.GetChild(segment);
				default:
					throw new ArgumentOutOfRangeException("segment", "Invalid Axis");
			}
		}

		public override FormKey Id
		{
			get { return _id; }
		}

		// Only used internally by a document that contains formsets
		// to keep the index keys up-to-date.
		[SuppressMessage("Microsoft.Design", "CA1033:InterfaceMethodsShouldBeCallableByChildTypes", Justification = "Explicitly implemented for internal use only.")]
		void ISupportsKeyChange<FormKey>.ChangeKey(FormKey newKey)
		{
			_id = newKey;
		}

		private INamedCellData<IFormData, FormKey> CreateCell(string key)
		{
			return new NamedCellData<IFormData, FormKey>(this, key);
		}

		private SheetData CreateSheet(string name)
		{
			return new SheetData(this, name);
		}

		protected override UniformIdAxis GetUniformIdAxis()
		{
			return FormsetUniformIdAxis.FormInstance;
		}


		public bool Modified
		{
			get { return _modified; }
		}

		/// <summary>
		/// Propagates upward so the owning formset reports a change too.
		/// </summary>
		public void SetModified()
		{
			_modified = true;
			Parent.SetModified();
		}

		public void ClearModified()
		{
			_modified = false;
		}


		/// <summary>
		/// Calls to this method are removed at compile time unless DEBUGCHANGES is defined. When
		/// kept, it records the caller's stack with file information, skipping its own frame.
		/// </summary>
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

		public IVariableSet VarSet
		{
			get { return this; }
		}

		/// <summary>
		/// Counts by enumerating Names, so each call walks every named cell.
		/// </summary>
		public int Count
		{
			get { return Names.Count(); }
		}

		/// <summary>
		/// Keeps only cells whose id starts with the prefix and strips that prefix, so
		/// "FormVar.Total" is listed as "Total".
		/// </summary>
		public IEnumerable<string> Names
		{
			get { return _namedCells.Items.Where(nv => nv.Id.StartsWith(FormVariableScope)).Select(nv => nv.Id.Remove(0, FormVariableScope.Length)); }
		}

		/// <summary>
		/// Returns RuntimeValue.Unset when no cell exists for the prefixed name.
		/// </summary>
		public RuntimeValue GetVariable(string name)
		{
			var nv = _namedCells.GetItem(PrefixFormVarName(name), false);
			return nv == null ? RuntimeValue.Unset : RuntimeValue.FromVariant(nv.Value);
		}

		/// <summary>
		/// The cell is used without a null check, so this relies on GetItem with true yielding a
		/// cell for a new name.
		/// </summary>
		public void SetVariable(string name, RuntimeValue value)
		{
			var nv = _namedCells.GetItem(PrefixFormVarName(name), true);
			nv.Value = value.AsVariant;
		}

		public bool HasVariable(string name)
		{
			return _namedCells.HasItem(PrefixFormVarName(name));
		}

		public void RemoveVariable(string name)
		{
			_namedCells.Delete(PrefixFormVarName(name));
		}

		private const string FormVariableScope = "FormVar.";

		/// <summary>
		/// Adds the scope prefix unless the name already has it, ignoring case. "Total" becomes
		/// "FormVar.Total", while "formvar.Total" passes through unchanged.
		/// </summary>
		private static string PrefixFormVarName(string name)
		{
			return name.StartsWith(FormVariableScope, StringComparison.OrdinalIgnoreCase) ? name : FormVariableScope + name;
		}
	}
}
