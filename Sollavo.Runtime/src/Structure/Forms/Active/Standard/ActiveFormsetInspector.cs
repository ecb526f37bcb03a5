/*
 * Keeps a list of watches over formset cells and free formulas, refreshes each watch after every
 * recalculation, and publishes errors and runtime events as observables. The constructor
 * subscribes to the formset's recalculation and form-removal streams. A recalculation updates the
 * watches and forwards the tracker events not yet reported, while any form removal disposes every
 * watch. Each watch gets an increasing id and a callback that drops it from the list when
 * disposed. Formula watches and one-off evaluations parse and evaluate through an evaluator built
 * from the formset's parsing host, reference creator and reference resolver. Array values are
 * shown as a DataTable with extra columns holding each cell's value type.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Reactive.Subjects;
using Sollavo.Core;
using Sollavo.Core.Collections;
using Sollavo.Core.Matrix;
using Sollavo.Core.Values;
using Sollavo.Runtime.Calculation;
using Sollavo.Runtime.Calculation.FunctionSupport;
using Sollavo.Runtime.Calculation.Formulas;
using Sollavo.Runtime.Calculation.FunctionSupport.BaseVisitors;
using Sollavo.Runtime.Calculation.Parser;
using Sollavo.Runtime.Calculation.Reference;
using Sollavo.Runtime.Calculation.Values;
using Sollavo.Runtime.Calculation.Values.Arrays;
using Sollavo.Runtime.Calculation.Values.Tables;
using Sollavo.Runtime.Structure.Forms.Common;
using Sollavo.Runtime.UniformIds;


namespace Sollavo.Runtime.Structure.Forms.Active.Standard
{
  /// <summary>
  /// Dispose must be called to end the two subscriptions taken in the constructor and to dispose
  /// the remaining watches.
  /// </summary>
  public class ActiveFormsetInspector : 
				IFormsetInspector, IDisposable
  {
    private readonly IDisposable _formRemovedSubscription;
    private readonly IFormset _formset;
    private readonly IFunctionLibrary _functionLibrary;
    private readonly IDisposable _recalcSubscription;
    private readonly Subject<RuntimeEvent> _rtEventSubject = new Subject<RuntimeEvent>();
    private readonly Subject<string> _errorSubject = new Subject<string>();
    private readonly ObservableCollection<IFormsetInspectorWatch> _watches =
			new ObservableCollection<IFormsetInspectorWatch>();
    private bool _disposed;
    /// <summary>
    /// Incremented before each new watch is built, so the first id is 1; ids are never reused after
    /// a watch is removed.
    /// </summary>
    private int _watchId;
    /// <summary>
    /// Count of tracker events already pushed to RuntimeEvents, so the next recalculation skips
    /// them.
    /// </summary>
    private int _eventsReported;

		public ActiveFormsetInspector(IFormset formset, IFunctionLibrary functionLibrary)
    {
      _formset = formset;
      _recalcSubscription = _formset.Recalculated.Subscribe(RecalcComplete);
      _formRemovedSubscription = _formset.FormRemoved.Subscribe(FormRemoved);
      _functionLibrary = functionLibrary;
    }

		#region IFormsetInspector Members

		/// <summary>
		/// Each formula watch gets its own evaluator bound to the given context; AddWatch evaluates
		/// it at once, and it is evaluated again after every recalculation.
		/// </summary>
		public void AddFreeFormulaWatch(string watchName, string formula, INavigableByUniformId evaluationContext)
    {
      AddWatch(new
               FreeExpressionWatch(++_watchId, watchName, RemoveFromWatchList, formula,
								new FormsetInspectorEvaluator(_formset, _functionLibrary, evaluationContext)));
    }

    /// <summary>
    /// Resolves the form, then the sheet by name, then the cell at pos; on the first failure the
    /// message goes to Error and no watch is added.
    /// </summary>
    public void AddCellWatch(FormKey formKey, string sheetName, MatrixPos pos)
    {
      var form = ((IFormProvider)_formset).Forms.GetItem(formKey);
      if (form == null)
      {
        ReportError("Unable to resolve {0} to a form instance.", formKey);
        return;
      }

      var sht = ((ISheetProvider)form).Sheets.GetItem(sheetName);
      if (sht == null)
      {
        ReportError("Unable to resolve {0} to a sheet instance.", sheetName);
        return;
      }

      var cell = sht.SpreadsheetCells.GetItem(pos);
      if (cell == null)
      {
        ReportError("Unable to resolve the cell {0}.{1}.{2}.\r\n\tThe cell may not exist.",
                    formKey, sheetName, pos);
        return;
      }

      AddWatch(new CellWatch(++_watchId, RemoveFromWatchList, cell));
    }

    public void AddCellWatch(IUniformId id)
    {
      // The id may resolve to any element; only an ICell is accepted, and anything else is
      // reported as an error.
      var cell = _formset.ResolveId(id) as ICell;

      if (cell == null)
      {
        ReportError("Unable to resolve the cell {0}.\r\n\tThe cell may not exist or the passed UniformId may not reference a cell.", id.ToCanonicalString());
        return;
      }
        
      AddWatch(new CellWatch(++_watchId, RemoveFromWatchList, cell));
    }

    public void AddCellWatch(IUniformId sheetContext, MatrixPos pos)
    {
      // Only a sheet is accepted as the context; the cell is then looked up by position on that
      // sheet.
      var sheet = _formset.ResolveId(sheetContext) as ISheet;
      if (sheet == null)
      {
        ReportError("Unable to resolve the sheet from the context {0}.\r\n\tThe sheet may not exist or the context may not reference a sheet.", sheetContext.ToCanonicalString());
        return;
      }

      var cell = sheet.SpreadsheetCells.GetItem(pos);
      if (cell == null)
      {
        ReportError("Unable to resolve the cell {0} on Sheet {1}.\r\n\tThe cell may not exist or the context may not reference the correct sheet.", pos, sheetContext.ToCanonicalString());
        return;
      }

      AddWatch(new CellWatch(++_watchId, RemoveFromWatchList, cell));
    }

    /// <summary>
    /// Evaluates once without creating a watch; the evaluator is not kept after the call.
    /// </summary>
    public Variant Evaluate(string formula, INavigableByUniformId evaluationContext)
    {
      var evaluator = new FormsetInspectorEvaluator(_formset, _functionLibrary, evaluationContext);
      return evaluator.Evaluate(formula);
    }

    public ObservableCollection<IFormsetInspectorWatch> Watches
    {
      get { return _watches; }
    }

    public void ClearAllWatches()
    {
      // The copy is taken and the list cleared before disposing, because each watch's Dispose
      // calls RemoveFromWatchList; with the list already empty that callback returns at once.
      var watches = _watches.ToList();
      _watches.Clear();
      watches.ForEach(w => w.Dispose());
    }

    /// <summary>
    /// A null or empty sheetName returns the form itself, otherwise the named sheet; failures
    /// report an error and return null.
    /// </summary>
    public INavigableByUniformId ResolveContext(FormKey key, string sheetName = "")
    {
      var form = ((IFormProvider)_formset).Forms.GetItem(key);
      if (form == null)
      {
        ReportError("Unable to resolve {0} to a form instance.", key);
        return null;
      }

      if (string.IsNullOrEmpty(sheetName))
      {
        return form;
      }

      var sht = ((ISheetProvider)form).Sheets.GetItem(sheetName);
      if (sht == null)
      {
        ReportError("Unable to resolve {0} to a sheet in the form {1}.", sheetName, key);
        return null;
      }

      return sht;
    }

    public IObservable<string> Error
    {
      get { return _errorSubject; }
    }

    public IObservable<RuntimeEvent> RuntimeEvents
    {
      get { return _rtEventSubject; }
    }
    #endregion

    #region Utilities
    private void ReportError(string error, params object[] args)
    {
      // The message goes through string.Format, so any braces in the text are read as placeholders
      // for args.
      _errorSubject.OnNext(string.Format(error, args));
    }

    private void AddWatch(IFormsetInspectorWatch watch)
    {
      // The new watch is updated right away, so it shows a value without waiting for the next
      // recalculation.
      _watches.Add(watch);
      watch.Update();
    }

    private void FormRemoved(FormKey key)
    {
      // Any form removal clears every watch, not only those on the removed form; the key is not
      // used.
      ClearAllWatches();
    }

    private void RecalcComplete(RecalculatedEventArgs unused)
    {
      // Watches are refreshed before the events are forwarded.
      _watches.ForEach(w => w.Update());
      // The runtime events the formset's tracker kept since the last recalculation are reported.
      var events = _formset.CalculationContext.EventTracker.Events.Skip(_eventsReported).ToList();
      // Example: with 5 events already reported and 8 now in the tracker, Skip(5) yields 3 events
      // and the counter becomes 8. The offset stays right only while the tracker keeps earlier
      // events in place and appends new ones.
      _eventsReported += events.Count;
      events.ForEach(_rtEventSubject.OnNext);
    }

    /// <summary>
    /// Called from a watch's Dispose; an unknown id is ignored, and an empty list returns early.
    /// </summary>
    private void RemoveFromWatchList(int watchid)
    {
      if (_watches.Count == 0)
      {
        return;
      }

      var w = _watches.FirstOrDefault(w2 => w2.Id == watchid);
      if (w != null)
      {
        _watches.Remove(w);
      }
    }
    #endregion
    #region Disposal
    
    /// <summary>
    /// The subscriptions are released before the watches are cleared, so neither callback runs
    /// after disposal begins; a second call does nothing.
    /// </summary>
    private void Dispose(bool disposing)
    {
      if (!_disposed)
      {
        if (disposing)
        {
          _recalcSubscription.Dispose();
          _formRemovedSubscription.Dispose();
          ClearAllWatches();
        }
      }
      _disposed = true;
    }

    public void Dispose()
    {
      Dispose(true);
      GC.SuppressFinalize(this);
    }
    #endregion
    #region FormsetInspectorWatchBase Definition
    /// <summary>
    /// Common state of a watch: id, value, display string, value id and a list of named properties.
    /// The properties are held both in an ordered ObservableCollection for display and in a
    /// dictionary for lookup by name, and AddProperty and RemoveProperty keep the two in step.
    /// </summary>
    private abstract class FormsetInspectorWatchBase : IFormsetInspectorWatch
    {
      private readonly Dictionary<string, InspectorWatchItemProperty> _lookup =
				new Dictionary<string, InspectorWatchItemProperty>();
      private readonly int _id;
      private readonly Action<int> _removeWatchFromWatchList;
      private readonly ObservableCollection<InspectorWatchItemProperty> _properties =
				new ObservableCollection<InspectorWatchItemProperty>();
      private string _displayString;
      private bool _disposed;
      private object _value;
      private string _valueId;

			protected FormsetInspectorWatchBase(int id, Action<int> removeWatchFromWatchList)
      {
        _id = id;
        _removeWatchFromWatchList = removeWatchFromWatchList;
      }

      public int Id
      {
        get { return _id; }
      }

      /// <summary>
      /// Value, DisplayString and ValueId raise PropertyChanged on every set, even when the new
      /// value equals the old one.
      /// </summary>
      public object Value
      {
        get { return _value; }
        protected set
        {
          _value = value;
          NotifyPropertyChanged("Value");
        }
      }

      public string DisplayString
      {
        get { return _displayString; }
        protected set
        {
          _displayString = value;
          NotifyPropertyChanged("DisplayString");
        }
      }

      public string ValueId
      {
        get { return _valueId; }
        protected set
        {
          _valueId = value;
          NotifyPropertyChanged("ValueId");
        }
      }

      public ObservableCollection<InspectorWatchItemProperty> Properties
      {
        get { return _properties; }
      }

      public event PropertyChangedEventHandler PropertyChanged;

			public abstract void Update();

			#region IDisposable

			public void Dispose()
			{
				Dispose(true);
				GC.SuppressFinalize(this);
			}
			#endregion

			/// <summary>
			/// A repeated name replaces the dictionary entry but leaves the old item in the
			/// collection; GetProperty and AddOrSetProperty only call this for names not yet
			/// present.
			/// </summary>
			private InspectorWatchItemProperty AddProperty(string name, object value)
      {
        var result = new InspectorWatchItemProperty {Name = name, Value = value};
        _lookup[result.Name] = result;
        _properties.Add(result);
        return result;
      }

      private InspectorWatchItemProperty GetProperty(string name)
      {
        InspectorWatchItemProperty result;
        // A missing name is created with a null value, which ProcessForArrayData treats as having
        // no table yet.
        return !_lookup.TryGetValue(name, out result) ? AddProperty(name, null) : result;
      }

			/// <summary>
			/// An existing property keeps its place in the list, and only its Value changes.
			/// </summary>
			protected void AddOrSetProperty(string name, object value)
      {
        if (!_lookup.ContainsKey(name))
        {
          AddProperty(name, value);
        }

        _lookup[name].Value = value;
      }

			/// <summary>
			/// Removes the name from both the dictionary and the collection; an unknown name does
			/// nothing.
			/// </summary>
			private void RemoveProperty(string name)
      {
        if (!_lookup.ContainsKey(name))
        {
          return;
        }

        _lookup.Remove(name);
        var p = _properties.FirstOrDefault(p2 => p2.Name.Equals(name));
        if (p != null)
        {
          _properties.Remove(p);
        }
      }

      private void NotifyPropertyChanged(string propertyName)
      {
        var h = PropertyChanged;
        if (h != null)
        {
          h(this, new PropertyChangedEventArgs(propertyName));
        }
      }

			/// <summary>
			/// Disposal calls back into the inspector to drop this watch from its list, then
			/// empties the property list.
			/// </summary>
			protected virtual void Dispose(bool disposing)
      {
        if (!_disposed)
        {
          if (disposing)
          {
            _removeWatchFromWatchList(_id);
            _properties.Clear();
          }
        }
        _disposed = true;
      }

      /// <summary>
      /// Array references, cell-data arrays and value arrays are shown under the ArrayData
      /// property, and any other value removes that property. An existing DataTable is updated in
      /// place; otherwise a new one named #ARRAY.DATA is built. Either way the type columns are
      /// added, and any exception replaces the property with an error message.
      /// </summary>
      protected void ProcessForArrayData(Variant rv)
      {
        if (rv.IsArrayRef() || rv.IsCellDataArray() || rv.IsValueArray())
        {
          var table = RuntimeValue.FromVariant(rv).AsTable;
          var arrWatch = GetProperty("ArrayData");

          try
          {
            if (arrWatch.Value != null && arrWatch.Value is DataTable)
            {
              var dt1 = (DataTable)arrWatch.Value;
              table.UpdateDataTable(dt1);
							AddHiddenColumns(rv, dt1);
            }
            else
            {
              var dt = table.ToDataTable("#ARRAY.DATA");
							AddHiddenColumns(rv, dt);
              arrWatch.Value = dt;
            }
          }
          catch (Exception e)
          {
            arrWatch.Value = "*** ERROR ***: {0}".FormatWith(e.Message);
          }
        }
        else
        {
          RemoveProperty("ArrayData");
        }
      }
		#endregion
    }

		public static void AddHiddenColumns(Variant rv, DataTable dt)
		{
			// The variant is resolved to a value array with a null context before its type columns
			// are added.
			AddHiddenColumns(ResolveArrayVisitor.Resolve(null, rv), dt);
		}

		/// <summary>
		/// For each array column, a string column named "DT:" plus the column name holds the type
		/// name of each cell's value, and RowAssociation and GUID are moved to ordinals 0 and 1.
		/// Array row r, counted from 1, is written to table row r-1, so the table needs at least
		/// NumRows rows. A null array adds nothing.
		/// </summary>
		public static void AddHiddenColumns(IValueArray arr, DataTable dt)
		{
			if (arr != null)
			{
				// The row GUID comes from a DataArrayBase, either the array itself or the inner
				// array of a cell-data array; otherwise "<NONE>" is written.
				var dataArr = arr as DataArrayBase;
				if (dataArr == null && arr.IsCellDataArray)
				{
					var cda = (ICellDataArray)arr;
					dataArr = cda.Inner as DataArrayBase;
				}
				foreach (var cn in arr.ColumnNames)
				{
					var hcn = "DT:" + cn;
					if (!dt.Columns.Contains(hcn))
					{
						dt.Columns.Add(hcn);
					}
				}
				var rowAssociationColumn = dt.Columns.Add("RowAssociation");
				var guidColumn = dt.Columns.Add("GUID");

				rowAssociationColumn.SetOrdinal(0);
				guidColumn.SetOrdinal(1);

				for (int r = 1; r <= arr.NumRows; r++)
				{
					var ra = "<NONE>";
					var associatedRow = arr.RowAssociations.AssociatedRow(r);
					if (associatedRow != null)
					{
						ra = associatedRow.Description;
					}
					var rowGuid = "<NONE>";
					if (dataArr != null)
					{
						rowGuid = dataArr.GetRowId(r).ToString();
					}

					var row = dt.Rows[r - 1];
					row[rowAssociationColumn] = ra;
					row[guidColumn] = rowGuid;
					for (int c = 1; c <= arr.NumCols; c++)
					{
						string sName = "DT:" + arr.ColumnNames[c - 1];
						var types = "";

						// A cell-data array gives the type of the stored cell value; other arrays,
						// or an empty type name, fall back to the item read as a Variant.
						var cellDataArr = arr as CellDataArray;
						if (cellDataArr != null)
						{
							var pos = new MatrixPos(r, c);
							types = cellDataArr.GetValue(pos).ValueType.Name;
						}

						if (types == "")
						{
							var item = arr.GetItem<Variant>(r, c);
							types = item.ValueType.Name;
						}

						// Array columns with the same name share one DT column. Example: two
						// columns named A whose values in a row have different types write
						// #COLNAME into that row's DT:A cell, and later same-named columns leave
						// it unchanged.
						if (row[sName] != null)
						{
							var testVal = row[sName].ToString();
							if (!testVal.IsNullOrEmpty() && testVal != types)
							{
								row[sName] = "#COLNAME";
								continue;
							}
						}

						row[sName] = types;
					}
				}
			}
		}

		#region FormsetInspectorEvaluator
		/// <summary>
		/// Holds everything Formula.ParseAndEvaluate needs, taken from the formset at construction;
		/// after Clear it drops these references and Evaluate returns Variant.Empty.
		/// </summary>
		private class FormsetInspectorEvaluator
    {
      private bool _cleared;
      private INavigableByUniformId _context;
      private IFormset _formset;
      private IFunctionLibrary _functionLibrary;
      private IParsingHost _parsingHost;
      private IReferenceCreator _referenceCreator;
      private IReferenceValueResolver _referenceResolver;

			public FormsetInspectorEvaluator(IFormset formset, IFunctionLibrary functionLibrary, INavigableByUniformId context)
      {
        _formset = formset;
        _functionLibrary = functionLibrary;
        _context = context;
        _referenceCreator = _formset.ReferenceCreator;
        _referenceResolver = _formset.ReferenceResolver;
        _parsingHost = _formset.ParsingHost;
      }

      /// <summary>
      /// Called from FreeExpressionWatch.Dispose; repeated calls do nothing.
      /// </summary>
      public void Clear()
      {
        if (_cleared)
        {
          return;
        }
        _formset = null;
        _functionLibrary = null;
        _context = null;
        _referenceCreator = null;
        _referenceResolver = null;
        _parsingHost = null;
        _cleared = true;
      }

			public Variant Evaluate(string formula)
      {
        return _cleared ?
          Variant.Empty : Formula.ParseAndEvaluate(formula, _parsingHost, _functionLibrary, _referenceCreator, _referenceResolver, _context);
      }
    }
    #endregion
    #region CellWatch
    /// <summary>
    /// Watches one cell. ValueId is built once from the sheet and cell segment values, and the
    /// static value is recorded only if the cell has one at construction.
    /// </summary>
    private class CellWatch : FormsetInspectorWatchBase, IHasInner<ICell>
    {
      private readonly ICell _cell;

			public CellWatch(int id, Action<int> removeWatchFromWatchList, ICell cell)
				: base(id, removeWatchFromWatchList)
      {
        _cell = cell;

        var globalSheetId = _cell.UniformId.Parent.Segment;//ID of Cell's sheet
        var nameOnlyCellId = _cell.UniformId.Segment; //Local name of Sheet-relative Cell

        //Adding the GUID (Value) of the owners of the Cell (The Sheet) to the SHEET.CELL string
        ValueId = String.Format("{0}.{1}", globalSheetId.Value, nameOnlyCellId.Value);//Build the sheet.cell from the ValueId of the parts
        AddOrSetProperty("Id", Id);
        AddOrSetProperty("ValueId", ValueId);

        if (_cell.HasStaticValue)
        {
          AddOrSetProperty("StaticValue", _cell.StaticValue);
        }

        AddOrSetProperty("Formula", _cell.UnparseFormula());
      }

      public override void Update()
      {
        // Value and DisplayString both take the cell value as a string, while the property list
        // also carries the formula, the calculated and entered values, the cell's runtime type
        // name and its override flag.
        Value = _cell.Value.AsString;
        DisplayString = _cell.Value.AsString;
				//because other useful properties may have changed, don't clear the list, just update them

        AddOrSetProperty("Formula", _cell.UnparseFormula());
        AddOrSetProperty("CalculatedValue", _cell.CalculatedValue.AsString);
        AddOrSetProperty("EnteredValue", _cell.EnteredValue.AsString);
        AddOrSetProperty("Value", _cell.Value.AsString);
        AddOrSetProperty("CellType", _cell.GetType().Name);
        AddOrSetProperty("IsOverridden", _cell.IsOverridden());

        ProcessForArrayData(_cell.Value.Variant);
      }

      #region IHasInner<ICell> Members
      public ICell Inner
      {
        get { return _cell; }
      }
      #endregion
    }
    #endregion
    #region FreeExpressionWatch
    /// <summary>
    /// Evaluates a formula string in a fixed context on each Update; ValueId is the watch name, or
    /// "FreeExpression" when none is given.
    /// </summary>
    private class FreeExpressionWatch : FormsetInspectorWatchBase
    {
      private readonly FormsetInspectorEvaluator _evaluator;
      private readonly string _formula;
      private Variant _value = Variant.Empty;

			public FreeExpressionWatch(int id, string watchName, Action<int> removeWatchFromWatchList, string formula,
				FormsetInspectorEvaluator evaluator)
				: base(id, removeWatchFromWatchList)
      {
        _formula = formula;
        _evaluator = evaluator;
        ValueId = string.IsNullOrEmpty(watchName) ? "FreeExpression" : watchName;
        AddOrSetProperty("Id", Id);
        AddOrSetProperty("Formula", _formula);
      }

			public override void Update()
      {
        if (_evaluator == null)
        {
          return;
        }

        _value = _evaluator.Evaluate(_formula);
        // The Value property holds the Variant itself, while the watch's Value and DisplayString
        // hold its string form.
        AddOrSetProperty("Value", _value);
        Value = _value.AsString;
        DisplayString = _value.AsString;

        ProcessForArrayData(_value);
      }

			protected override void Dispose(bool disposing)
      {
        // The evaluator is cleared before base disposal, so any later Update evaluates to
        // Variant.Empty.
        if (_evaluator != null)
        {
          _evaluator.Clear();
        }
        base.Dispose(disposing);
      }
    }
    #endregion
  }
}
