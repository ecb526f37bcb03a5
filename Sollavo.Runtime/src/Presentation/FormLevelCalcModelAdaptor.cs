/*
 * Adapts one form and its formset to the calculation-model adaptor interface. Callers can resolve
 * ids and references to cells, format values, run recalculation and macros, and define names
 * without touching the form directly. The constructor subscribes to the formset's recalculations,
 * and each one is re-emitted through a private subject as this adaptor's Recalculated signal;
 * Dispose completes that subject and ends the subscription. Dormant calculation takes two steps:
 * SetupDormantActivation records a dormant type, and the next Recalculate activates that type
 * around one formset update.
 */
using System;
using Sollavo.Runtime.Calculation;
using Sollavo.Runtime.Presentation;
using Sollavo.Runtime.Calculation.Formatting;
using Sollavo.Runtime.Calculation.Reference;
using Sollavo.Runtime.Calculation.Values;
using Sollavo.Runtime.Calculation.Values.Tables;
using Sollavo.Runtime.Structure.Forms;
using Sollavo.Runtime.Structure.Forms.Active;
using Gibraltar.Agent;
using System.Reactive.Disposables;
using Sollavo.Runtime.UniformIds;
using Sollavo.Core.Matrix.Tables;
using Sollavo.Core.Matrix;
using Sollavo.Core.Layout;
using Sollavo.Core.Values;
using System.Reactive.Subjects;

namespace Sollavo.Runtime.Presentation
{
	public class FormLevelCalcModelAdaptor : ICalcModelAdaptor, IDisposable
	{
		public FormLevelCalcModelAdaptor(IForm form)
		{
			this._form = form;
			// The token is kept so Dispose can end the subscription; until then each formset
			// recalculation reaches FormsetRecalculated.
			this._recalcToken = this._form.Formset.Recalculated.Subscribe(new Action<RecalculatedEventArgs>(this.FormsetRecalculated));
			this._dormantType = DormantType.None;
		}

		public IUniformId ResolveBackingCell(IUniformId cellId, out ICell cell)
		{
			return ResolveBackingCell(this._form, cellId, out cell);
		}

		public IUniformId CreateBackingCell(IUniformId cellId, out ICell cell)
		{
			throw new NotImplementedException();
		}

		public IRuntimeElement ResolveEffectiveElement(IRuntimeElement element)
		{
			return CalcModelAdapterHelper.ResolveEffectiveElementDefaultImpl(this, element);
		}

		/// <summary>
		/// Unlike ResolveBackingCell, this does not follow indirect references; a named reference
		/// is instead looked up by name on this form. A null id, or one that resolves to neither a
		/// cell nor a named cell, gives null for both the result and the out cell.
		/// </summary>
		public IUniformId ResolveActiveModelCell(IUniformId cellId, out ICell cell)
		{
			cell = null;

			if (cellId != null)
			{
				IHasUniformId hasUniformId = this._form.ResolveId(cellId);

				cell = hasUniformId as ICell;

				if (cell == null && hasUniformId is INamedReference)
				{
					string name = ((INamedReference)hasUniformId).Name;
					cell = this._form.GetCellByName(name);
                }
            }

			if (cell != null)
			{
				return cell.UniformId;
            }

			return null;
		}

		public bool IsArrayReferenceInBounds(IRuntimeElement element)
		{
            return CalcModelAdapterHelper.IsArrayReferenceInBounds(this, element);
		}

		/// <summary>
		/// Example: record 3 on a table-valued cell with 5 rows returns GetElement(3, 1) with
		/// isSubCellElement true; record 6 returns null with isSubCellElement still true, while an
		/// unresolved cell returns null with false.
		/// </summary>
		public IRuntimeElement ResolveEffectiveElement(IUniformId cellId, int record, out bool isSubCellElement)
		{
			ICell boundCell;
			if (this.ResolveBackingCell(cellId, out boundCell) == null) {
				isSubCellElement = false;
				return null;
			}

			if(record > 0) // In MSF record numbers start at 1.
			{
				ITable tableCell = GetBoundCellTable(boundCell);
				if (tableCell != null)
                {
					isSubCellElement = true;
					if (record > tableCell.NumRows)
					{
						return null;
					}

					return tableCell.GetElement(record, 1);
				}
			}

			isSubCellElement = false;
			return boundCell;
		}

		/// <summary>
		/// If the cell's formula parses as a valid matrix position, that cell is looked up on the
		/// sheet named in this cell's uniform id and the search repeats there, so a chain of
		/// positional formulas ends at the cell whose value is used. A missing sheet name, sheet or
		/// cell gives null.
		/// </summary>
		ITable GetBoundCellTable(ICell boundCell)
        {
			if(!boundCell.Value.IsTable)
            {
				return null;
            }

			MatrixPos pos;
			if (MatrixPos.TryParse(boundCell.Formula, out pos) && !pos.Invalid)
			{
				string sheetName = boundCell.UniformId.GetSheetName();
				if (string.IsNullOrWhiteSpace(sheetName))
				{
					return null;
				}

                ISheet sheet = this._form.GetSheet(sheetName);
                if(sheet == null)
                {
                    return null;
                }

                ICell sourceCell = sheet.Cell(pos);
                if(sourceCell == null)
                {
                    return null;
                }

                return this.GetBoundCellTable(sourceCell);
			}
            else
            {
				return boundCell.Value.AsTable;
			}
		}

		public IUniformId ResolveActiveModelCellId(IReference reference, bool resolveMatrixRangeToFirstCell)
		{
			IUniformId cellId;

			if (this._form.Formset.ReferenceResolver.TryResolveToCellUniformId(reference, out cellId, resolveMatrixRangeToFirstCell))
			{
				return cellId;
			}

			return null;
		}

		public FormattedValue GetCellValueAsText(ValueFormat format, IValueFormattingServices formattingServices, Variant value)
		{
			// A null value returns FormattedValue.Empty without calling the formatting services.
			if (value == null)
			{
				return FormattedValue.Empty;
			}
			else
			{
				return formattingServices.FormatValue(format, value);
			}
		}

		public string GetFormName(IUniformId id)
		{
			// The non-relative id is preferred; if MakeNonRelative returns null, the original id's
			// form key is used.
			IUniformId resolvedId = this.ResolveRelativeId(id);
			if (resolvedId != null)
			{
				return resolvedId.GetFormKey().Name;
			}

			return id.GetFormKey().Name;
		}

        public ICellObservable<ICell> CreateCellObservable()
        {
            return this._form.Formset.CreateCellObservable();
        }

        public void FireMacro(IUniformId targetId)
		{
			this._form.Formset.FireMacro(targetId);
		}

		public void Recalculate()
		{
			// The activator wraps the update only when a dormant type was recorded, and it is
			// disposed before the type is cleared, so the activation covers exactly one update.
			if (this._form.Formset.MakeCalcsDormant && this._dormantType != DormantType.None)
			{
				using (new ParticipantActivator(this._dormantType, this._form.Formset))
				{
					this._form.Formset.Update();
				}

				// reset the dormant type once we're done
				this._dormantType = DormantType.None;
			}
			else
			{
				this._form.Formset.Update();
			}
		}

		public void SetGlobalName(string identifier, IUniformId uniformId)
		{
			this._form.DefineName(identifier, uniformId);
		}

		public IObservable<UnusedType> Recalculated
		{
			get
			{
				return this._recalculated;
			}
		}

		/// <summary>
		/// Parsing ignores case; on failure the error is logged and Enum.TryParse leaves the field
		/// at the enum's default value.
		/// </summary>
		public void SetupDormantActivation(string dormantTypeStr)
		{
			if (!this._form.Formset.MakeCalcsDormant)
			{
				return;
			}

			if (!Enum.TryParse(dormantTypeStr, true, out this._dormantType))
			{
				Log.Error(
					"DormantCalcActivator",
					"ActivateNodes",
					"Unable to activate nodes of type {0}.".FormatWith(dormantTypeStr)
					);
			}
		}

		public void SendDebugCommand(string cmd, ViewPosId activeViewPosition, ICell selectedActiveModelCell)
		{
			if (this._form != null)
			{
				this._form.Formset.SendDebugCommand(cmd, activeViewPosition, selectedActiveModelCell);
			}
		}

		public IUniformId ResolveRelativeId(IUniformId id)
		{
			return this._form.MakeNonRelative(id);
		}

		private void FormsetRecalculated(EventArgs e)
		{
			this._recalculated.OnNext(default(UnusedType));
		}

		/// <summary>
		/// A direct cell is returned as is; an object with an indirect reference is followed once,
		/// resolving its target through the whole formset rather than this form. Anything else
		/// leaves the out cell null and returns null.
		/// </summary>
		private static IUniformId ResolveBackingCell(IForm form, IUniformId cellId, out ICell cell)
		{
			if (form != null)
			{
				IHasUniformId hasUniformId = cellId == null ? null : form.ResolveId(cellId);

				cell = hasUniformId as ICell;

				if (cell != null)
				{
					return cell.UniformId;
				}

				IHasIndirectReference hasIndirectReference = hasUniformId as IHasIndirectReference;
				if (hasIndirectReference != null)
				{
					cell = form.Formset.ResolveId(hasIndirectReference.IndirectReference.ReferenceUniformId) as ICell;
				}

				if (cell == null)
				{
					return null;
				}

				return cell.UniformId;
			}

			throw new NotImplementedException();
		}

        #region IDisposable
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            // Repeat calls are no-ops. Subscribers to Recalculated are completed before the
            // formset subscription is disposed and nulled.
            if (_disposed) return;
            if (disposing)
            {
                _recalculated.OnCompleted();

                if (_recalcToken != null)
                {
                    _recalcToken.Dispose();
                    _recalcToken = null;
                }
            }

            _disposed = true;
        } 

		#endregion

		private readonly IForm _form;

        private readonly ISubject<UnusedType> _recalculated =
            new Subject<UnusedType>();

		private DormantType _dormantType;

        private bool _disposed;
        private IDisposable _recalcToken;
	}
}
