/*
 * Presents a matrix cell through a trampoline pair, so callers get a working
 * IMatrixCellPresentation even before a real one exists. The outer class forwards most members to
 * Inner, which the constructor sets to the nested trampoline. That nested object sends getters and
 * queries to Read and sends setters and format changes to Write, both inherited from
 * TrampolineBaseInner. The factory and read-only implementation are handed to TrampolineBase.
 * UniformId and ParentNavigator on the outer class are built from Sheet instead of forwarded.
 * LockState is a plain property on each class and is not passed through.
 */
using System;
using Sollavo.Core.Matrix;
using Sollavo.Runtime.Calculation.Formatting;
using Sollavo.Runtime.Presentation;
using Sollavo.Runtime.Presentation.Delta;
using Sollavo.Runtime.Structure.Forms.Common;
using Sollavo.Runtime.UniformIds;

namespace Sollavo.Runtime.UI.ViewModel.Sheet.DesignTime
{
	public class MatrixCellPresentationWithTrampoline : TrampolineBase<IMatrixCellPresentation>, IMatrixCellPresentation
	{
		public MatrixCellPresentationWithTrampoline(Func<IMatrixCellPresentation> factory, IMatrixCellPresentation readOnlyImp)
			: base(factory, readOnlyImp)
		{
			// Inner must be set here because every forwarding member below dereferences it. The
			// nested object is given this wrapper so it can reach Read and Write.
			Inner = new MatrixCellPresentationTrampoline(this);
		}

		/// <summary>
		/// Left empty, so no extra setup is applied to the inner object that is passed in.
		/// </summary>
		protected override void InitializeObject(IMatrixCellPresentation inner)
		{

		}

		public int TabOrder
		{
			get { return Inner.TabOrder; }
			set { Inner.TabOrder = value; }
		}

		public int PresentationGroupId
		{
			get { return Inner.PresentationGroupId; }
			set { Inner.PresentationGroupId = value; }
		}

		public ISheetPresentation Sheet
		{
			get { return Inner.Sheet; }
		}

		public ICellFormat CellFormat
		{
			get { return Inner.CellFormat; }
		}

		public TextFormat TextFormat
		{
			get { return Inner.TextFormat; }
		}

		public ValueFormat ValueFormat
		{
			get { return Inner.ValueFormat; }
		}

		public CellPresentationType PresentationTypeHint
		{
			get { return Inner.PresentationTypeHint; }
			set { Inner.PresentationTypeHint = value; }
		}

		public IUniformId BoundCellId
		{
			get { return Inner.BoundCellId; }
			set { Inner.BoundCellId = value; }
		}

		/// <summary>
		/// Stored on this wrapper only. Neither Inner nor the underlying cell receives a value set
		/// here.
		/// </summary>
		public CellPresentationLockState LockState { get; set; }

		public PrivateDataType PrivateData
		{
			get { return Inner.PrivateData; }
			set { Inner.PrivateData = value; }
		}

		public void SetCellFormatByIndex(int idx)
		{
			Inner.SetCellFormatByIndex(idx);
		}

		public void ApplyCellFormat(CellFormatDelta format)
		{
			Inner.ApplyCellFormat(format);
		}

		public void ApplyTextFormat(TextFormatDelta format)
		{
			Inner.ApplyTextFormat(format);
		}

		public void ApplyValueFormat(ValueFormatDelta format)
		{
			Inner.ApplyValueFormat(format);
		}

		public IFormattedText GetFormattedText(bool createIfNotFound)
		{
			return Inner.GetFormattedText(createIfNotFound);
		}

		public void ClearFormattedText()
		{
			Inner.ClearFormattedText();
		}

		public bool Watched
		{
			get { return Inner.Watched; }
			set { Inner.Watched = value; }
		}

		public void SetCellFormat(ICellFormat cellFormat)
		{
			Inner.SetCellFormat(cellFormat);
		}

		public ColFormat Column
		{
			get { return Inner.Column; }
		}

		public RowFormat Row
		{
			get { return Inner.Row; }
		}

		public MatrixPos CellPosition
		{
			get { return Inner.CellPosition; }
		}

		public bool IsMerged
		{
			get { return Inner.IsMerged; }
		}

		public bool IsMergedHead
		{
			get { return Inner.IsMergedHead; }
		}

		public MatrixRange MergedRange
		{
			get { return Inner.MergedRange; }
		}

		public IUniformId UniformId
		{
			// The id is composed here rather than taken from Inner. It is the sheet's id with a
			// MatrixCell child segment for CellPosition, so a cell at a given position always maps
			// to that child of Sheet.UniformId.
			get { return Sheet.UniformId.CreateChildId(FormsetUniformIdAxis.MatrixCell, CellPosition); }
		}

		public INavigableByUniformId ParentNavigator
		{
			// The sheet acts as parent, the same sheet whose id UniformId extends.
			get { return Sheet; }
		}

		public IHasUniformId GetChild(IUniformIdSegment segment)
		{
			throw new NotImplementedException();
		}

		#region Methods used to create a suitable IMatrixCellPresentation

		private class MatrixCellPresentationTrampoline : TrampolineBaseInner, IMatrixCellPresentation
		{
			// This is called from MatrixCellPresentationWithTrampoline
			public MatrixCellPresentationTrampoline(TrampolineBase<IMatrixCellPresentation> wrapper)
				: base(wrapper)
			{
				// The field is readonly and assigned null here, so CellFormat on this object
				// always returns null instead of reading through Read.
				_cellFormatTrampoline = null;
			}

			#region Interface Implementation

			/// <summary>
			/// Getters read through Read and setters go through Write, the split that the members
			/// below follow.
			/// </summary>
			public int TabOrder
			{
				get { return Read.TabOrder; }
				set { Write.TabOrder = value; }
			}

			public int PresentationGroupId
			{
				get { return Read.PresentationGroupId; }
				set { Write.PresentationGroupId = value; }
			}

			public ISheetPresentation Sheet
			{
				get { return Read.Sheet; }
			}

			public ICellFormat CellFormat
			{
				get { return _cellFormatTrampoline; }
			}

			public TextFormat TextFormat
			{
				get { return Read.TextFormat; }
			}

			public ValueFormat ValueFormat
			{
				get { return Read.ValueFormat; }
			}

			public CellPresentationType PresentationTypeHint
			{
				get { return Read.PresentationTypeHint; }
				set { Write.PresentationTypeHint = value; }
			}

			public IUniformId BoundCellId
			{
				get { return Read.BoundCellId; }
				set { Write.BoundCellId = value; }
			}

			public PrivateDataType PrivateData
			{
				get { return Read.PrivateData; }
				set { Write.PrivateData = value; }
			}

			public void SetCellFormatByIndex(int idx)
			{
				Write.SetCellFormatByIndex(idx);
			}

			public void ApplyCellFormat(CellFormatDelta format)
			{
				Write.ApplyCellFormat(format);
			}

			public void ApplyTextFormat(TextFormatDelta format)
			{
				Write.ApplyTextFormat(format);
			}

			public void ApplyValueFormat(ValueFormatDelta format)
			{
				Write.ApplyValueFormat(format);
			}

			/// <summary>
			/// Without creation, only the Read side is asked and a null result is returned as is.
			/// Asking for creation goes through Write, since it may add formatted text.
			/// </summary>
			public IFormattedText GetFormattedText(bool createIfNotFound)
			{
				if (!createIfNotFound)
				{
					var formattedText = Read.GetFormattedText(false);
					if (formattedText != null)
					{
						throw new NotImplementedException();
					}
					else
					{
						return formattedText;
					}
				}
				return Write.GetFormattedText(createIfNotFound);
			}

			public void ClearFormattedText()
			{
				Write.ClearFormattedText();
			}

			public bool Watched
			{
				get { return Read.Watched; }
				set { throw new NotImplementedException(); }
			}

			public void SetCellFormat(ICellFormat cellFormat)
			{
				Write.SetCellFormat(cellFormat);
			}

			public ColFormat Column
			{
				get { return Read.Column; }
			}

			public RowFormat Row
			{
				get { return Read.Row; }
			}

			public MatrixPos CellPosition
			{
				get { return Read.CellPosition; }
			}

			public bool IsMerged
			{
				get { return Read.IsMerged; }
			}

			public bool IsMergedHead
			{
				get { return Read.IsMergedHead; }
			}

			public MatrixRange MergedRange
			{
				get { return Read.MergedRange; }
			}

            /// <summary>
            /// As on the outer class, this value is kept locally and goes to neither Read nor
            /// Write.
            /// </summary>
            public CellPresentationLockState LockState { get; set; }

			/// <summary>
			/// Forwarded to Read here, unlike the outer class, which builds its id from Sheet.
			/// </summary>
			public IUniformId UniformId
			{
				get { return Read.UniformId; }
			}

			public INavigableByUniformId ParentNavigator
			{
				get { return Read.ParentNavigator; }
			}

			public IHasUniformId GetChild(IUniformIdSegment segment)
			{
				throw new NotImplementedException();
			}

			#endregion

			#region Private Members

			private readonly ICellFormat _cellFormatTrampoline;

			#endregion
		}

		#endregion
	}
}
