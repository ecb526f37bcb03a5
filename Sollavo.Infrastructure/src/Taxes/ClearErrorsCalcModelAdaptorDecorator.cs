/*
 * Wraps another calc model adaptor and passes every call on to it, except that formatted cell text
 * can be blanked while a toggle is on. A ClearFormsetErrorsEvent for the formset that owns Form
 * flips the toggle. While it is on, text that matches one of nine runtime error strings, or is
 * only whitespace, becomes empty. Other text goes through RemoveEmptyNumericValue. The constructor
 * subscribes to the event, and Dispose removes that subscription and disposes the wrapped adaptor.
 */
using Prism.Events;
using Sollavo.Core.Layout;
using Sollavo.Runtime.Calculation;
using Sollavo.Runtime.Calculation.Formatting;
using Sollavo.Runtime.Calculation.Reference;
using Sollavo.Runtime.Calculation.Values;
using Sollavo.Runtime.Presentation;
using Sollavo.Runtime.Structure.Forms;
using Sollavo.Runtime.Structure.Forms.Active;
using Sollavo.Runtime.UniformIds;
using Sollavo.Taxes.Messages;
using System;
using System.Linq;
using System.Collections.Generic;
namespace Sollavo.Infrastructure.Taxes
{
	public class ClearErrorsCalcModelAdaptorDecorator : ICalcModelAdaptorDecorator, ICalcModelAdaptor, IDisposable
	{
		private readonly IEventAggregator _eventAggregator;

		private bool _disposed;

		public bool RemoveValidationErrors { get; private set; }

		public IForm Form { get; set; }

		public ClearErrorsCalcModelAdaptorDecorator(IEventAggregator eventAggregator, ICalcModelAdaptor calcModelAdaptor, IForm form)
		{
			Adaptor = calcModelAdaptor;
			_eventAggregator = eventAggregator;
			if (_eventAggregator != null)
			{
				// Dispose removes this subscription, so the handler stays registered until then.
				_eventAggregator.GetEvent<ClearFormsetErrorsEvent>().Subscribe(RemoveFormValidationErrors);
			}
			Form = form;
			// The toggle starts off, so formatted values pass through unchanged until the first
			// matching event arrives.
			RemoveValidationErrors = false;
		}

		protected virtual FormattedValue RemoveValidationError(FormattedValue value)
		{
			// With the toggle off, the wrapped adaptor's result is returned as is.
			if (!RemoveValidationErrors)
			{
				return value;
			}
			// The set is rebuilt on each call. Matching compares each error's AsString with
			// value.Text, not the RuntimeValue objects themselves.
			HashSet<RuntimeValue> runtimeErrorValues = new HashSet<RuntimeValue>
			{
				RuntimeValue.RuntimeErrorDivideByZero,
				RuntimeValue.RuntimeErrorInvalidName,
				RuntimeValue.RuntimeErrorInvalidNumber,
				RuntimeValue.RuntimeErrorInvalidReference,
				RuntimeValue.RuntimeErrorInvalidValue,
				RuntimeValue.RuntimeErrorNotAvailable,
				RuntimeValue.RuntimeErrorNotImplemented,
				RuntimeValue.RuntimeErrorNull,
				RuntimeValue.RuntimeErrorParseError
			};
			string text = value.Text;
			// For example, text "   " trims to length 0 and yields FormattedValue.Empty. Text "12"
			// matches no error string and is not blank, so it goes through
			// RemoveEmptyNumericValue. Text equal to any listed error's AsString also yields
			// Empty.
			if (!runtimeErrorValues.Any((RuntimeValue e) => e.AsString == text) && text.Trim().Length != 0)
			{
				return value.RemoveEmptyNumericValue();
			}
			return FormattedValue.Empty;
		}

		private void RemoveFormValidationErrors(IFormset value)
		{
			// Events for other formsets are ignored; only the formset Id of the wrapped form
			// counts.
			if (value.Id != Form.Formset.Id)
			{
				return;
			}
			// This flips rather than sets the flag, so a second event for the same formset
			// restores the unfiltered output.
			RemoveValidationErrors = !RemoveValidationErrors;
		}

        #region CalcModelAdaptor

        /// <summary>
        /// Reports whether filtering is currently on, mirroring RemoveValidationErrors.
        /// </summary>
        public bool IsActivated
        {
            get
            {
                return RemoveValidationErrors;
            }
        }

        public ICalcModelAdaptor Adaptor { get; set; }

        public IUniformId ResolveBackingCell(IUniformId cellId, out ICell cell)
        {
            return Adaptor.ResolveBackingCell(cellId, out cell);
        }

        public IUniformId CreateBackingCell(IUniformId cellId, out ICell cell)
        {
            return Adaptor.CreateBackingCell(cellId, out cell);
        }

        public IRuntimeElement ResolveEffectiveElement(IUniformId cellId, int record, out bool isSubCellElement)
        {
            return Adaptor.ResolveEffectiveElement(cellId, record, out isSubCellElement);
        }

        public IRuntimeElement ResolveEffectiveElement(IRuntimeElement element)
        {
            return Adaptor.ResolveEffectiveElement(element);
        }

        public IUniformId ResolveActiveModelCell(IUniformId cellId, out ICell cell)
        {
            return Adaptor.ResolveActiveModelCell(cellId, out cell);
        }

        public bool IsArrayReferenceInBounds(IRuntimeElement element)
        {
            // Passes this decorator to the helper, not Adaptor, so any adaptor calls the helper
            // makes go through this wrapper.
            return CalcModelAdapterHelper.IsArrayReferenceInBounds(this, element);
        }

        public IUniformId ResolveRelativeId(IUniformId id)
        {
            return Adaptor.ResolveRelativeId(id);
        }

        public IUniformId ResolveActiveModelCellId(IReference reference, bool resolveMatrixRangeToFirstCell)
        {
            return Adaptor.ResolveActiveModelCellId(reference, resolveMatrixRangeToFirstCell);
        }

        public FormattedValue GetCellValueAsText(ValueFormat format, IValueFormattingServices formattingServices, Sollavo.Core.Values.Variant value)
        {
            // This is the only forwarded member whose result is changed; every other member
            // returns the wrapped adaptor's result untouched.
            return RemoveValidationError(Adaptor.GetCellValueAsText(format, formattingServices, value));
        }

        public void Recalculate()
        {
            Adaptor.Recalculate();
        }

        public void SetGlobalName(string identifier, IUniformId uniformId)
        {
            Adaptor.SetGlobalName(identifier, uniformId);
        }

        public string GetFormName(IUniformId id)
        {
            return Adaptor.GetFormName(id);
        }

        public ICellObservable<ICell> CreateCellObservable()
        {
            return Adaptor.CreateCellObservable();
        }

        public void FireMacro(IUniformId targetId)
        {
            Adaptor.FireMacro(targetId);
        }

        public IObservable<UnusedType> Recalculated
        {
            get
            {
                // Exposes the wrapped adaptor's observable directly, so subscribers see its
                // recalculation notifications.
                return Adaptor.Recalculated;
            }
        }

        public void SetupDormantActivation(string dormantTypeStr)
        {
            Adaptor.SetupDormantActivation(dormantTypeStr);
        }

        public void SendDebugCommand(string cmd, ViewPosId activeViewPosition, ICell selectedActiveModelCell)
        {
            Adaptor.SendDebugCommand(cmd, activeViewPosition, selectedActiveModelCell);
        }
        #endregion

        #region IDisposable
        public void Dispose()
		{
			Dispose(disposing: true);
			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// _disposed makes repeated calls do nothing, so the wrapped adaptor is disposed at most
		/// once. The cast requires Adaptor to implement IDisposable and throws otherwise.
		/// </summary>
		protected virtual void Dispose(bool disposing)
		{
			if (!_disposed)
			{
				if (disposing)
				{
					((IDisposable)Adaptor).Dispose();
					if (_eventAggregator != null)
					{
						_eventAggregator.GetEvent<ClearFormsetErrorsEvent>().Unsubscribe(RemoveFormValidationErrors);
					}
				}
				// The flag is set even when disposing is false, when no managed cleanup runs.
				_disposed = true;
			}
		}
        #endregion
	}
}
