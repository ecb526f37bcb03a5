/*
 * Holds a single named value under a form or formset. It is a leaf in the uniform-id tree, and its
 * value lives in a slot with entered, static and calculated parts. Writing Value may mark the
 * parent modified and keeps an OverriddenValue metadata flag in step with the slot.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using Sollavo.Core.Metadata;
using Sollavo.Core.Values;
using Sollavo.Runtime.Calculation.Values;
using Sollavo.Runtime.Structure.Forms.Client;
using Sollavo.Runtime.Structure.Forms.Common;
using Sollavo.Runtime.UniformIds;
using Sollavo.Core.Collections;

namespace Sollavo.Runtime.Structure.Forms.Data.Standard
{
	internal class NamedCellData<TParent, TParentKey> : NavigableChildBaseWithMetadata<TParent, TParentKey, string>, INamedCellData<TParent, TParentKey>
		where TParent : INavigable<TParentKey>, IHasModifiedFlag
		where TParentKey : IComparable<TParentKey>, IEquatable<TParentKey>
	{
		private readonly IValueSlot _valueSlot;
		private string _id;

		public NamedCellData(TParent parent, string key)
			: base(parent)
		{
			_id = key;
			_valueSlot = new SimpleValueSlot();
		}

		protected override UniformIdAxis GetUniformIdAxis()
		{
			return FormsetUniformIdAxis.NamedCell;
		}

		public override IHasUniformId GetChild(IUniformIdSegment segment)
		{
			// A named cell is a leaf: no axis names a child of it.
			throw new ArgumentOutOfRangeException("segment", "Invalid Axis");
		}

		// Only used internally by a document that contains formsets
		// to keep the index keys up-to-date.
		[SuppressMessage("Microsoft.Design", "CA1033:InterfaceMethodsShouldBeCallableByChildTypes", Justification = "Explicitly implemented for internal use only.")]
		void ISupportsKeyChange<string>.ChangeKey(string newKey)
		{
			_id = newKey;
		}

		public override string Id
		{
			get { return _id; }
		}


		public Variant EnteredValue
		{
			get { return _valueSlot.EnteredValue; }
		}

		public Variant StaticValue
		{
			// The StaticValue and CalculatedValue setters write the slot directly, without
			// touching the modified flag or the override metadata.
			get { return _valueSlot.StaticValue; }
			set { _valueSlot.StaticValue = value; }
		}

		public Variant CalculatedValue
		{
			get { return _valueSlot.CalculatedValue; }
			set { _valueSlot.CalculatedValue = value; }
		}

		public Variant Value
		{
			get { return _valueSlot.Value; }
			set
			{
				// Compares with EnteredValue rather than Value, and skips the call once the parent
				// already reports modified.
				if (!Parent.Modified && !EnteredValue.Equals(value))
				{
					Parent.SetModified();
				}
				_valueSlot.Value = value;
				// When the slot reports an override, the flag is set to true; otherwise the flag
				// is deleted rather than stored as false.
				if (_valueSlot.IsOverridden())
				{
					bool unused;
					MetadataValues.GetOrCreateItem(StandardRuntimeMetadata.OverriddenValue, out unused).Value = true;
				}
				else
				{
					MetadataValues.Delete(StandardRuntimeMetadata.OverriddenValue);
				}
			}
		}

		public IMetadata Metadata
		{
			// Builds a new adapter over this cell on every read.
			get { return new MetadataAdapter(this); }
		}
	}
}
