using System;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using Gibraltar.Agent;
using Sollavo.Core.Layout;
using Sollavo.Core.Matrix;
using Sollavo.Core.Values;
using Sollavo.Runtime.Calculation;
using Sollavo.Runtime.Calculation.Formatting;
using Sollavo.Runtime.Calculation.Reference;
using Sollavo.Runtime.Calculation.Values;
using Sollavo.Runtime.Presentation;
using Sollavo.Runtime.Structure.Forms;
using Sollavo.Runtime.Structure.Forms.Active;
using Sollavo.Runtime.UniformIds;

namespace Sollavo.Runtime.UI.ViewModel.Sheet.DesignTime
{
	/// <summary>
	/// Design-time adaptor between a designer sheet and its formset's calculation model. Cells that
	/// don't exist yet are handed out as trampolines and only created on first write.
	/// </summary>
	public class DesignTimeCalcModelAdaptor : ICalcModelAdaptor, IDisposable
	{
		private readonly ISubject<UnusedType> _recalculated = new Subject<UnusedType>();
		private readonly ISheet _sheet;
		private DormantType _dormantType;
		private bool _disposed;
		private IDisposable _recalcToken;

		public DesignTimeCalcModelAdaptor(ISheet sheet)
		{
			_sheet = sheet;
			// The subscription is held so Dispose can detach it. Each formset recalculation is
			// re-raised through Recalculated.
			_recalcToken = _sheet.Form.Formset.Recalculated.Subscribe(FormsetRecalculated);
			_dormantType = DormantType.None;
		}

		/// <summary>
		/// Resolves a given cellId to a known (backing) cell.
		/// Should be able to handle both constant and indirect IDs.
		/// </summary>
		public IUniformId ResolveBackingCell(IUniformId cellId, out ICell cell)
		{
			return ResolveBackingCell(_sheet, cellId, out cell);
		}

		/// <summary>
		/// Create a new backing cell, returning its ID and the cell that was created.
		/// </summary>
		/// <param name="cellId"></param>
		/// <param name="cell"></param>
		/// <returns></returns>
		public IUniformId CreateBackingCell(IUniformId cellId, out ICell cell)
		{
			// Get or create the new cell
			bool created;
			// Only the side effect matters here: the cell is added to the sheet if missing. The
			// created flag is ignored, so an existing cell is reused rather than duplicated.
			_sheet.SpreadsheetCells.GetOrCreateItem(cellId.GetCellPosition(), out created);
			// The cell is looked up again by id after creation, so the returned object is the one
			// the sheet now holds.
			cell = _sheet.Cell(cellId);

			return cell.UniformId;
		}

		/// <summary>
		/// Resolves a given cell id to the value or formula that is expected to be presented, or returns null if there is none.
		/// </summary>
		/// <returns></returns>
		public IRuntimeElement ResolveEffectiveElement(IUniformId cellId, int record, out bool isSubCellElement)
		{
			ICell cell;
			var backingCellId = ResolveBackingCell(cellId, out cell);
			// When the backing lookup yields no id, the caller gets null and isSubCellElement is
			// false.
			if (backingCellId == null)
			{
				isSubCellElement = false;
				return null;
			}

			// A positive record only selects a table row when the cell's value is a table. Any
			// other record value falls back to the whole cell.
			if (record > 0 && cell.Value.IsTable == true) // Matrix data calc detail
			{
				var table = cell.Value.AsTable;

				// Must be a '>' because indexes are 1 based, and NumRows is the length of the table.
				// so a table with NumRows == 1, has a valid record of '1'.
				if (record > table.NumRows)
				{
					// An out-of-range record still reports a sub-cell element but returns null, so
					// callers can tell "past the end" from "not a table".
					isSubCellElement = true;
					return null;
				}

				isSubCellElement = true;
				// Only column 1 is read, so each record maps to the first column of that table
				// row.
				return table.GetElement(record, 1);
			}

			isSubCellElement = false;
			return cell;
		}	
		
		/// <summary>
		/// Unlike ResolveEffectiveElement, this method only supports 1D arrays, specifically AppDataRow.
		/// (elements without backing cells, in other words).
		/// </summary>
		public IRuntimeElement ResolveEffectiveElement(IRuntimeElement element)
		{
			return CalcModelAdapterHelper.ResolveEffectiveElementDefaultImpl(this, element);
		}

		public IUniformId ResolveActiveModelCell(IUniformId cellId, out ICell cell)
		{
			cell = null;
			if (cellId != null)
			{
				var resolved = _sheet.ResolveId(cellId) as ICell;
				if (resolved != null)
					cell = resolved;
			}

			// Null is returned both for a null id and for ids that don't resolve to an ICell.
			if (cell != null)
				return cell.UniformId;

			return null;
		}

		public bool IsArrayReferenceInBounds(IRuntimeElement element)
		{
			return CalcModelAdapterHelper.IsArrayReferenceInBounds(this, element);
		}

		public IUniformId ResolveActiveModelCellId(IReference reference, bool resolveMatrixRangeToFirstCell)
		{
			IUniformId cellId;
			if (_sheet.Form.Formset.ReferenceResolver.TryResolveToCellUniformId(reference, out cellId, resolveMatrixRangeToFirstCell))
				return cellId;

			return null;
		}

		public FormattedValue GetCellValueAsText(ValueFormat format, IValueFormattingServices formattingServices, Variant value)
		{
			// Null or empty values format as FormattedValue.Empty without calling the formatting
			// service.
			if ((value == null) || (value.IsEmpty == true))
				return FormattedValue.Empty;

			return formattingServices.FormatValue(format, value);
		}

		public string GetFormName(IUniformId id)
		{
			// A formset-relative id is first reduced to its local form, so the form name comes
			// from the local formset.
			var relativeId = ResolveRelativeId(id);
			if (relativeId != null)
				return relativeId.GetFormKey().Name;

			return id.GetFormKey().Name;
		}

		public ICellObservable<ICell> CreateCellObservable()
		{
			return _sheet.Form.Formset.CreateCellObservable();
		}

		public void FireMacro(IUniformId targetId)
		{
			_sheet.Form.Formset.FireMacro(targetId);
		}

		public void Recalculate()
		{
			var activeFormset = _sheet.Form.Formset;
			// The dormant activation set up by SetupDormantActivation is applied to only one
			// update. It is then reset to None, and later recalculations run plain updates.
			if ((activeFormset.MakeCalcsDormant == true) &&
				(_dormantType != DormantType.None))
			{
				using (new ParticipantActivator(_dormantType, activeFormset))
				{
					activeFormset.Update(false);
				}
				_dormantType = DormantType.None;
			}
			else
			{
				activeFormset.Update(false);
			}
		}

		public void SetGlobalName(string identifier, IUniformId uniformId)
		{
			_sheet.Form.DefineName(identifier, uniformId);
		}

		public IObservable<UnusedType> Recalculated
		{
			get { return _recalculated; }
		}

		public void SetupDormantActivation(string dormantTypeStr)
		{
			// When the formset doesn't make calcs dormant, the request is ignored and _dormantType
			// keeps its value.
			if (_sheet.Form.Formset.MakeCalcsDormant == false)
				return;
			// Parsing is case-insensitive. On failure TryParse leaves _dormantType at the enum's
			// default, and the error is only logged.
			if (Enum.TryParse(dormantTypeStr, true, out _dormantType) == false)
			{
				Log.Error("DormantCalcActivator", "ActivateNodes",
						"Unable to activate nodes of type {0}.", dormantTypeStr);
			}
		}

		public void SendDebugCommand(string cmd, ViewPosId activeViewPosition, ICell selectedActiveModelCell)
		{
			_sheet.Formset.SendDebugCommand(cmd, activeViewPosition, selectedActiveModelCell);
		}

		/// <summary>
		/// Removes any formset-relative part of the id, leaving the local formset ID.
		/// </summary>
		/// <param name="id"></param>
		/// <returns></returns>
		public IUniformId ResolveRelativeId(IUniformId id)
		{
			return _sheet.MakeNonRelative(id);
		}

		private void FormsetRecalculated(EventArgs e)
		{
			// Only the fact of recalculation is forwarded; the event args are dropped.
			_recalculated.OnNext(default(UnusedType));
		}

		/// <summary>
		/// A design-time static version of this logic
		/// </summary>
		private static IUniformId ResolveBackingCell(ISheet sheet, IUniformId cellId, out ICell cell)
		{
			// A null sheet throws rather than returning null.
			if (sheet == null)
				throw new NotImplementedException();

			cell = (cellId == null) ? null : sheet.ResolveId(cellId) as ICell;
			if (cell == null)
			{
				// This traverses links like Sheet1.UserName => #CELL.B3. In P3 we dropped supporting this because VBA does not support it
				//            but the designer needs it because it is a dependent and non-local cell reference
				cell = TryResolveNonLocalId(sheet, cellId);
				if (cell == null)
				{
					// Unresolvable ids still produce a cell: a trampoline that creates the real
					// cell on first write. A null cellId reaches this point too.
					return CreateTrampolineBackingCell(sheet, cellId, out cell);
				}
			}

			return cell.UniformId;
		}

		private static readonly ICell DefaultReadOnlyCell = new DefaultReadOnlyCell();

		/// <summary>
		/// Should return null if the link is already local otherwise it returns the 
		/// actual cell. This method primary supports links that are within a collection
		/// iterator (This for loop stuff) 
		/// </summary>
		private static ICell TryResolveNonLocalId(ISheet sheet, IUniformId cellId)
		{
			ICell cell = null;
			if (cellId != null)
			{
				// get the cell reference
				var nonRelativeId = sheet.MakeNonRelative(cellId);
				// If the id points at a link element, its indirect reference is followed to the
				// target cell. Otherwise the non-relative id itself is looked up.
				var linkCell = sheet.Form.Formset.ResolveId(nonRelativeId) as IHasIndirectReference;
				if (linkCell != null)
				{
					// this is how the app does it in UniformIdHelpers.
					sheet.Form.Formset.ReferenceResolver.TryResolveToCellUniformId(linkCell.IndirectReference, out nonRelativeId, true);
				}

				// Now make that lookup local
				cell = sheet.Form.Formset.ResolveId(nonRelativeId) as ICell;
			}
			return cell;
		}

		/// <summary>
		/// Creates a trampoline cell that creates the real backing cell when needed.
		/// </summary>
		private static IUniformId CreateTrampolineBackingCell(ISheet sheet, IUniformId cellId, out ICell cell)
		{
			// There is a problem with P3, because some expressions are not evaluated until they are accessed by a presentation object
			// RunTableManager then assigns an expression, indirect cell But then might not ever be evaluated by RenderWatcher
			// becuase RunTableManager creates its own test plan. Right now, we're just going to create the problem cells because they 
			// would have already caused problems anyway. 
			cell = new CellBaseWithTrampoline(() => CreateRealCell(sheet, cellId), DefaultReadOnlyCell);
			// The returned id is the non-relative form, matching the id under which CreateRealCell
			// will create the cell.
			return sheet.MakeNonRelative(cellId);
		}

		private static ICell CreateRealCell(ISheet sheet, IUniformId cellId)
		{
			bool created;
			sheet.SpreadsheetCells.GetOrCreateItem(cellId.GetCellPosition(), out created);

			return sheet.Cell(cellId);
		}

		#region IDisposable Members

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		protected virtual void Dispose(bool disposing)
		{
			// Repeated Dispose calls do nothing after the first.
			if (_disposed)
				return;

			if (disposing == true)
			{
				// Complete the subject
				_recalculated.OnCompleted();

				// Dispose the recalc token.
				if (_recalcToken != null)
				{
					// The field is nulled after disposing so the token is released only once.
					_recalcToken.Dispose();
					_recalcToken = null;
				}
			}

			_disposed = true;
		}

		#endregion
	}
}
