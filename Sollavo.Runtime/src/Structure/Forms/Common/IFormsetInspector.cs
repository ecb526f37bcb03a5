using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using Sollavo.Core.Matrix;
using Sollavo.Core.Values;
using Sollavo.Runtime.Calculation;
using Sollavo.Runtime.Calculation.Values;
using Sollavo.Runtime.UniformIds;

namespace Sollavo.Runtime.Structure.Forms.Common
{
  /// <summary>
  /// Formset observation tool that builds observation channels on request.
  /// </summary>
  public interface IFormsetInspector : IDisposable
  {
    /// <summary>
    /// The watch is listed under watchName, and its formula is evaluated in the given context.
    /// </summary>
    void AddFreeFormulaWatch(string watchName, string formula, INavigableByUniformId evaluationContext);

    /// <summary>
    /// Identifies the cell by form key, sheet name and position.
    /// </summary>
    void AddCellWatch(FormKey formKey, string sheetName, MatrixPos pos);
    /// <summary>
    /// Identifies the cell by uniform id.
    /// </summary>
    void AddCellWatch(IUniformId id);

    /// <summary>
    /// Allows creation of watch relative to a particular sheet context (e.g. FormsetAndSheet or
    /// PositionalCell) 
    /// </summary>
    void AddCellWatch(IUniformId sheetContext, MatrixPos pos);

    /// <summary>
    /// Evaluates the provided formula relative to the given context and returns the result.
    /// </summary>
    Variant Evaluate(string formula, INavigableByUniformId evaluationContext);

    /// <summary>
    /// Bound to the UI; adding watches adds items here and ClearAllWatches empties it.
    /// </summary>
    ObservableCollection<IFormsetInspectorWatch> Watches { get;  }
    /// <summary>
    /// Removes every watch.
    /// </summary>
    void ClearAllWatches();

    /// <summary>
    /// Resolves a context from a set of arguments than can be individually null given that we
    /// might want to put them in a packed table.
    /// </summary>
    INavigableByUniformId ResolveContext(FormKey key, string sheetName = "");

    /// <summary>
    /// Reports errors.
    /// </summary>
    IObservable<string> Error { get; }

    /// <summary>
    /// Reports non-fatal run-time feedback.
    /// </summary>
    IObservable<RuntimeEvent> RuntimeEvents { get; }
  }

  /// <summary>
  /// One watch; Value and DisplayString change after Update, and PropertyChanged reports those
  /// changes.
  /// </summary>
  public interface IFormsetInspectorWatch : IDisposable, INotifyPropertyChanged
  {
    /// <summary>
    /// Id of this watch.
    /// </summary>
    int Id { get; }

    /// <summary>
    /// Re-reads the watched value.
    /// </summary>
    void Update();
    /// <summary>
    /// Text shown for this watch.
    /// </summary>
    string DisplayString { get; }
    /// <summary>
    /// Current value of the watch.
    /// </summary>
    object Value { get; }
    /// <summary>
    /// Id of the current value.
    /// </summary>
    string ValueId { get; }
    /// <summary>
    /// Extra properties shown for this watch.
    /// </summary>
    ObservableCollection<InspectorWatchItemProperty> Properties { get; }
  }

  /// <summary>
  /// Gives access to the formset inspector.
  /// </summary>
  public interface IHasFormsetInspector
  {
    /// <summary>
    /// Returns the inspector, which is disposable.
    /// </summary>
    IFormsetInspector GetInspector();
  }
}
