/*
 * Implements the calculation model adaptor with no calculation behind it. Backing-cell lookups
 * hand back the given id with one shared read-only default cell, active-model lookups give no
 * cell, and element resolution yields null. Recalculation, macros, global names and debug commands
 * do nothing. Cell text is either a fixed placeholder or empty, chosen once at construction. The
 * only changing state is the dormant type, set by parsing a string, and the recalculated subject,
 * which completes on dispose.
 */
using System;
using System.Reactive.Subjects;
using Gibraltar.Agent;
using Sollavo.Core.Layout;
using Sollavo.Core.Values;
using Sollavo.Runtime.Calculation.Formatting;
using Sollavo.Runtime.Calculation.Reference;
using Sollavo.Runtime.Calculation.Values;
using Sollavo.Runtime.Presentation;
using Sollavo.Runtime.Structure.Forms;
using Sollavo.Runtime.Structure.Forms.Active;
using Sollavo.Runtime.Structure.Forms.Client.ActiveAdaptor;
using Sollavo.Runtime.UI.ViewModel.Sheet.DesignTime;
using Sollavo.Runtime.UniformIds;

namespace Sollavo.Runtime.UI.ViewModel.Sheet
{
	public class EmptySheetCalcModelAdaptor : ICalcModelAdaptor, IDisposable
	{
		public EmptySheetCalcModelAdaptor(bool generateValueForCalcuatedCellText = false)
		{
			_generateValueForCalcuatedCellText = generateValueForCalcuatedCellText;
			_dormantType = Calculation.DormantType.None;
		}

		public IUniformId ResolveBackingCell(IUniformId cellId, out ICell cell)
		{
			cell = DefaultReadOnlyCell;
			return cellId;
		}

		public IUniformId CreateBackingCell(IUniformId cellId, out ICell cell)
		{
			cell = DefaultReadOnlyCell;
			return cellId;
		}

		public IRuntimeElement ResolveEffectiveElement(IUniformId cellId, int record, out bool isSubCellElement)
		{
			isSubCellElement = false;
			return null;
		}

		public IRuntimeElement ResolveEffectiveElement(IRuntimeElement element)
		{
			return CalcModelAdapterHelper.ResolveEffectiveElementDefaultImpl(this, element);
		}

		public IUniformId ResolveActiveModelCell(IUniformId cellId, out ICell cell)
		{
			cell = null;
			return cellId;
		}

		public bool IsArrayReferenceInBounds(IRuntimeElement element)
		{
			return CalcModelAdapterHelper.IsArrayReferenceInBounds(this, element);
		}

		public IUniformId ResolveActiveModelCellId(IReference reference, bool resolveMatrixRangeToFirstCell)
		{
			return null;
		}

		public FormattedValue GetCellValueAsText(ValueFormat format, IValueFormattingServices formattingServices, Variant value)
		{
			// Format, services and value are all ignored; only the constructor flag picks between
			// the text "X" and FormattedValue.Empty.
			return
				_generateValueForCalcuatedCellText ?
				new FormattedValue("X", null)
				: FormattedValue.Empty;
		}

		public string GetFormName(IUniformId id)
		{
			// ResolveRelativeId returns its input here, so the form key comes from the id itself;
			// the ?? falls back to id only if that call returned null.
			return ActiveModelUniformIdExtensions.GetFormKey(ResolveRelativeId(id) ?? id).Name;
		}

		public ICellObservable<ICell> CreateCellObservable()
		{
			return new DummyCellObservable<ICell>();
		}

		public void FireMacro(IUniformId targetId)
		{
		}

		public void Recalculate()
		{
		}

		public void SetGlobalName(string identifier, IUniformId uniformId)
		{
		}

		public IObservable<UnusedType> Recalculated
		{
			// Recalculate never pushes to this subject, so subscribers see no values, only
			// completion when the adaptor is disposed.
			get { return _recalculated; }
		}

		public void SetupDormantActivation(string dormantTypeStr)
		{
			// The parse ignores case. On failure TryParse sets the field to the enum's default
			// value, not the previous one, and the failure is only logged.
			if (!Enum.TryParse(dormantTypeStr, true, out _dormantType))
			{
				Log.Error("DormantCalcActivator", "ActivateNodes",
				          "Unable to activate nodes of type {0}.".FormatWith(dormantTypeStr));
			}
		}

		public void SendDebugCommand(string cmd, ViewPosId activeViewPosition, ICell selectedActiveModelCell)
		{
		}
		
		public IUniformId ResolveRelativeId(IUniformId id)
		{
			return id;
		}


		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		protected virtual void Dispose(bool disposing)
		{
			// The flag makes a second Dispose a no-op, so OnCompleted is not called twice.
			if (_disposed)
				return;

			if (disposing)
				_recalculated.OnCompleted();

			_disposed = true;
		}

		readonly ISubject<UnusedType> _recalculated = new Subject<UnusedType>();
		readonly bool _generateValueForCalcuatedCellText;
		bool _disposed;
		Calculation.DormantType _dormantType;
		/// <summary>
		/// Static, so every adaptor instance hands out this same cell object from both backing-cell
		/// methods.
		/// </summary>
		private static readonly ICell DefaultReadOnlyCell = new DefaultReadOnlyCell();
	}
}
