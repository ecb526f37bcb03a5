/*
 * Holds one sheet of a form: a case-insensitive set of named cells plus metadata from the base
 * class. Cells are created on demand through CreateCell, each pointing back to this sheet as its
 * parent. Uniform id navigation reaches cells through the named-cell axis only. The modified flag
 * is kept on the parent form, so setting or clearing it on a sheet acts on the whole form.
 */
using System;

using Sollavo.Core.IO;
using Sollavo.Runtime.UniformIds;
using Sollavo.Runtime.UniformIds.Implementation;
using Sollavo.Core.Collections;
using Sollavo.Runtime.Structure.Forms.Common;

namespace Sollavo.Runtime.Structure.Forms.Data.Standard
{
	internal class SheetData :
		NavigableChildBaseWithMetadata<IFormData, FormKey, string>, ISheetData
	{
		private readonly IItemProvider<string, INamedCellData<ISheetData, string>> _namedCells;
		private string _id;

		//
		// Construction
		// 
		#region Construction

		public SheetData(IFormData form, string name) : base(form)
		{
			_id = name;
			// Names compare with OrdinalIgnoreCase, so "Total" and "TOTAL" refer to the same cell.
			_namedCells = new DictionaryItemProvider2<string, NamedCellData<ISheetData, string>>(
				StringComparer.OrdinalIgnoreCase, CreateCell);
		}

		#endregion Construction

		//
		// ISheetData Properties
		//
		#region ISheetData Properties

		public string Name
		{
			get { return Id; }
		}

		public IItemProvider<string, INamedCellData<ISheetData, string>> Cells
		{
			get { return _namedCells; }
		}

		private NamedCellData<ISheetData,string> CreateCell(string key)
		{
			return new NamedCellData<ISheetData,string>(this, key);
		}
		#endregion ISheetData Properties

		//
		// INamedChildContainer<TKey> Members
		// 
		#region INamedChildContainer<TKey> Members

		public override IHasUniformId GetChild(IUniformIdSegment segment)
		{
			// Only the named-cell axis leads to a child; any other axis throws
			// ArgumentOutOfRangeException.
			switch ((FormsetDomainAxes)segment.Axis.AxisId)
			{
				case FormsetDomainAxes.NamedCell:
					return _namedCells.GetChild(segment);
			}

			throw new ArgumentOutOfRangeException("segment", "Invalid Axis");
		}

		#endregion INamedChildContainer<TKey> Members

		//
		// NavigableChildBase<TParent, TParentKey, TKey> overrides
		// 
		#region NavigableChildBase<TParent, TParentKey, TKey> overrides

		protected override UniformIdAxis GetUniformIdAxis()
		{
			return FormsetUniformIdAxis.Sheet;
		}

		void ISupportsKeyChange<string>.ChangeKey(string newKey)
		{
			// Renaming changes only the stored id; Name and Id follow it.
			_id = newKey;
		}

		public override string Id
		{
			get { return _id; }
		}

		#endregion NavigableChildBase<TParent, TParentKey, TKey> overrides
    
		//
		// IHasModifiedFlag Members
		// 
		#region IHasModifiedFlag Members

		public bool Modified
		{
			// A sheet has no flag of its own; this reports the form's flag, and the two methods
			// below change it.
			get { return Parent.Modified; }
		}

		public void SetModified()
		{
			Parent.SetModified();
		}

		public void ClearModified()
		{
			Parent.ClearModified();
		}

		#endregion IHasModifiedFlag Members
	}
}
