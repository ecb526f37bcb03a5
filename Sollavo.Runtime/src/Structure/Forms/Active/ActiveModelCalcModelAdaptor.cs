/*
 * Adapts an active formset element to the calculation model by resolving uniform ids to cells,
 * table rows and form names, formatting values, and forwarding recalculation, macros and debug
 * commands to the formset. The formset's Recalculated stream is republished through a subject. The
 * constructor subscribes to it, and when that stream completes or the adaptor is disposed, the
 * subscription is released and the subject is completed. A dormant type recorded by
 * SetupDormantActivation is consumed by the next Recalculate.
 */
using System;
using System.Reactive.Subjects;
using Gibraltar.Agent;
using Sollavo.Core.Layout;
using Sollavo.Core.Values;
using Sollavo.Runtime.Calculation;
using Sollavo.Runtime.Calculation.Formatting;
using Sollavo.Runtime.Calculation.Reference;
using Sollavo.Runtime.Calculation.Values;
using Sollavo.Runtime.Calculation.Values.Tables;
using Sollavo.Runtime.Presentation;
using Sollavo.Runtime.UniformIds;
using Sollavo.Runtime.Structure.Forms.Active;

namespace Sollavo.Runtime.Structure.Forms.Active
{
  public partial class ActiveModelCalcModelAdaptor : ICalcModelAdaptor, IDisposable
  {
    readonly IActiveFormsetElement _formsetElement;
    private bool _disposed = false;
    readonly Subject<UnusedType> _recalculated;
    IDisposable _token;
    /// <summary>
    /// Set by SetupDormantActivation and reset to None after the next Recalculate that uses it.
    /// </summary>
    DormantType _dormantType;

    public ActiveModelCalcModelAdaptor(IActiveFormsetElement formsetElement)
    {
      _formsetElement = formsetElement;
      _recalculated = new Subject<UnusedType>();
      _token = _formsetElement.Formset.Recalculated.Subscribe(OnRecalc, OnRecalcComplete);
      _dormantType = DormantType.None;
    }

    public IUniformId ResolveBackingCell(IUniformId cellId, out ICell cell)
    {
      if(cellId != null)
      {
        ICell activeCell = ResolveActiveCell(cellId);
        if (activeCell != null)
        {
          cell = activeCell;
          return cell.UniformId;
        }
      }
      cell = null;
      return null;
    }

    public IRuntimeElement ResolveEffectiveElement(IUniformId cellId, int record, out bool isSubCellElement)
    {
      ICell cell;
      if (ResolveBackingCell(cellId, out cell) == null)
      {
        isSubCellElement = false;
        return null;
      }

      var element = new RuntimeElementAdapter(cell);
      // A positive record picks a row of a table value, always from column 1. For a 3-row table,
      // record 2 gives row 2 and record 4 gives null, and both cases set isSubCellElement to true.
      // Record 0, or a value that is not a table, gives the cell's own element.
      if (record > 0 && element.Value.IsTable)
      {
        var table = element.Value.AsTable;
        if (record > table.NumRows)
        {
          isSubCellElement = true;
          return null;
        }
        isSubCellElement = true;
        return table.GetElement(record, 1);
      }

      isSubCellElement = false;
      return element;
    }

    public IRuntimeElement ResolveEffectiveElement(IRuntimeElement element)
    {
      return CalcModelAdapterHelper.ResolveEffectiveElementDefaultImpl(this, element);
    }

    public IUniformId ResolveActiveModelCell(IUniformId cellId, out ICell cell)
    {
      cell = null;

      if (cellId != null)
      {
        IHasUniformId cellItem = _formsetElement.ResolveId(cellId);
        cell = cellItem as ICell;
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
    
    public IUniformId ResolveActiveModelCellId(IReference reference, bool resolveMatrixRangeToFirstCell)
    {
      IUniformId concreteCellId;
      // The resolver's success result is ignored, and whatever it wrote to the out id, possibly
      // null, is returned.
      _formsetElement.Formset.ReferenceResolver.TryResolveToCellUniformId(reference, out concreteCellId, resolveMatrixRangeToFirstCell);
      return concreteCellId;
    }

    public FormattedValue GetCellValueAsText(ValueFormat format, IValueFormattingServices formattingServices, Variant value)
    {
      // Null or empty values give FormattedValue.Empty without calling the formatting services.
      if(value != null
        && !value.IsEmpty)
      {
        return formattingServices.FormatValue(format, value);
      }
      return FormattedValue.Empty;
    }
    
    public string GetFormName(IUniformId id)
    {
      // When the id cannot be made non-relative, the form key is read from the id as given.
      var absoluteId = ResolveRelativeId(id);
      if (absoluteId != null)
      {
        return absoluteId.GetFormKey().Name;
      }

      return id.GetFormKey().Name;
    }

    public ICellObservable<ICell> CreateCellObservable()
    {
      return _formsetElement.Formset.CreateCellObservable();
    }
    public void FireMacro(IUniformId targetId)
    {
      _formsetElement.Formset.FireMacro(targetId);
    }
    public void Recalculate()
    {
      // The activation scope applies only when the formset makes calcs dormant and a dormant type
      // was set. The type is then reset, so later calls recalculate without activation unless
      // SetupDormantActivation runs again.
      if (_formsetElement.Formset.MakeCalcsDormant && _dormantType != DormantType.None)
      {
        using (new ParticipantActivator(_dormantType, _formsetElement.Formset))
        {
          _formsetElement.Formset.Recalculate(false);
        }
        _dormantType = DormantType.None;
      }
      else
        _formsetElement.Formset.Recalculate(false);
    }

    public void OnRecalc(RecalculatedEventArgs unused)
    {
      _recalculated.OnNext(default(UnusedType));
    }

    public void OnRecalcComplete()
    {
      // Ends the formset subscription and completes Recalculated; Dispose reaches this path too.
      _token.Dispose();
      _recalculated.OnCompleted();
    }

    public IObservable<UnusedType> Recalculated
    {
      get { return _recalculated; }
    }

    public void SetupDormantActivation(string dormantTypeStr)
    {
      if (_formsetElement.Formset.MakeCalcsDormant)
      {
        // Parsing ignores case. On failure, TryParse leaves the field at the enum's default value
        // and the error is logged. Nothing is stored when the formset does not make calcs dormant.
        if (!Enum.TryParse(dormantTypeStr, true, out _dormantType))
        {
          Log.Error("DormantCalcActivator", "ActivateNodes",
            "Unable to activate nodes of type {0}.".FormatWith(dormantTypeStr));
        }
      }
    }
    
    public void SendDebugCommand(string cmd, ViewPosId activeViewPosition, ICell selectedActiveModelCell)
    {
      _formsetElement.Formset.SendDebugCommand(cmd, activeViewPosition, selectedActiveModelCell);
    }

    public IUniformId ResolveRelativeId(IUniformId id)
    {
      return _formsetElement.MakeNonRelative(id);
    }
    public void Dispose()
    {
      Dispose(true);
      GC.SuppressFinalize(this);
    }

    private ICell ResolveActiveCell(IUniformId cellId)
    {
      if (cellId == null)
      {
        return null;
      }

      return _formsetElement.ResolveId(cellId) as ICell;
    }

    /// <summary>
    /// Releases the recalculation subscription, completes Recalculated and sets the disposed flag.
    /// </summary>
    protected virtual void Dispose(bool disposing)
    {
      // Repeated calls return here, so the subscription is released and the subject completed at
      // most once through Dispose.
      if (_disposed)
      {
        return;
      }

      if (disposing)
      {
        OnRecalcComplete();
      }

      _disposed = true;
    }
  }
}
