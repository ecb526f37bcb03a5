/*
 * Applies a curried, visitor-driven function element by element over an array, computing each cell
 * only when it is read. For a cell, the source value and then each extra argument are fed in order
 * to the current visitor. That visitor threads a state along and may hand over to a next visitor,
 * and the last visitor produces the cell's result. One ElementwiseCurryContext is shared by all
 * evaluations and is repositioned before each cell. Equality against another adapter compares the
 * source array identity, every argument array and the initial state.
 */
namespace Sollavo.Runtime.Calculation.Values.Arrays
{
  using System;
  using System.Collections;
  using System.Collections.Generic;
  using System.Linq;

  using Sollavo.Core;
  using Sollavo.Core.Matrix;
  using Sollavo.Core.Values;
  using Sollavo.Runtime.Calculation.FunctionSupport;
  using Sollavo.Runtime.Calculation.FunctionSupport.Currying;
  using Sollavo.Runtime.Calculation.Functions;
  using Sollavo.Runtime.Calculation.Reference;

  public class ArrayElementwiseCurryingAdapter<TState> : VersionedDerivedArray, IHasInner<IValueArray>
  {
    #region - Other types -

    /// <summary>
    /// Compares parts of structurally equatable state: arrays by ArrayEquals, other values by
    /// reference and then by Equals; two nulls count as equal, a single null does not.
    /// </summary>
    private class StateComparer : IEqualityComparer
    {
      public static readonly StateComparer Default = new StateComparer();
      public new bool Equals(object x, object y)
      {
        if (x == null && y != null)
        {
          return false;
        }
        if (x != null && y == null)
        {
          return false;
        }

        // If x is an array and y is not, y becomes null here and the outcome is left to
        // ArrayEquals.
        var arrayX = x as IValueArray;
        if (arrayX != null)
        {
          return arrayX.ArrayEquals(y as IValueArray);
        }
        else if (x == y)
        {
          return true;
        }

        return x.Equals(y);
      }

      public int GetHashCode(object obj)
      {
        return obj.GetHashCode();
      }
    }

    #endregion

    #region - fields and such -

    private readonly ICurryingVisitor<TState> _initialVisitor;
    private readonly TState _state;
    private readonly IValueArray _array;
    private readonly Variant[] _arguments;
    private readonly ElementwiseCurryContext _elementwiseContext;
    /// <summary>
    /// Optional override for row associations; while unset, the source array's associations show
    /// through.
    /// </summary>
    private IRowAssociations _rowAssociations;

    public override object CacheInfo
    {
      get { return _array; }
    }

    #endregion

    #region - constructors -

    public ArrayElementwiseCurryingAdapter(IValueArray array, ICurryingVisitor<TState> initialVisitor, TState state, Variant[] arguments, IRuntimeFunctionContext baseContext)
      : base(array)
    {
      _array = array;
      _arguments = arguments;
      // The context is built once and reused, so its current position only reflects the cell whose
      // Evaluate call set it last.
      _elementwiseContext = new ElementwiseCurryContext(baseContext, _array.Range);
      _state = state;
      _initialVisitor = initialVisitor;
    }

    #endregion

    public override IEnumerable<Variant> Items
    {
      get
      {
        return _array.Range.Cells.Select(Evaluate);
      }
    }

    private IItemWithMatrixPos<Variant> EvaluateWithPos(MatrixPos pos)
    {
      return ItemWithMatrixPos.Create(pos, Evaluate(pos));
    }

    private Variant Evaluate(MatrixPos pos)
    {
      Variant currentVal = _array.GetItem(pos);

      // Set before any Accept call so visitors see the cell being evaluated through the context.
      _elementwiseContext.SetCurrentPos(pos);
      CurryState<TState> state;
      // Each cell starts again from the same initial state and visitor; nothing carries over from
      // earlier cells.
      state.State = _state;
      state.NextVisitor = _initialVisitor;
      ICurryingVisitor<TState> currentVisitor = _initialVisitor;

      state = currentVal.Accept(_elementwiseContext, state.State, currentVisitor);
      // A null NextVisitor keeps the current visitor in charge; for example, an array element and
      // two arguments give three Accept calls, any of which may switch visitors.
      currentVisitor = state.NextVisitor ?? currentVisitor;

      foreach (Variant arg in _arguments)
      {
        // Allow visitor(s) to modify the state
        state = arg.Accept(_elementwiseContext, state.State, currentVisitor);
        currentVisitor = state.NextVisitor ?? currentVisitor;
      }

      return currentVisitor.GetResult(_elementwiseContext, state.State);
    }

    public override int NumRows
    {
      get { return _array.NumRows; }
    }

    public override int NumCols
    {
      get { return _array.NumCols; }
    }

    public override MatrixRange Range
    {
      get { return _array.Range; }
    }

    public override Variant GetItem(MatrixPos position)
    {
      return Evaluate(position);
    }

    public override IEnumerable<Variant> ItemsInRange(MatrixRange subRange)
    {
      return subRange.Cells.Select(Evaluate);
    }

    public override IEnumerable<Sollavo.Core.Matrix.IItemWithMatrixPos<Variant>> ItemsWithPosition(
      Sollavo.Core.Matrix.MissingItemHandling missingItemHandling = Sollavo.Core.Matrix.MissingItemHandling.Omit)
    {
      return _array.Range.Cells.Select(EvaluateWithPos);
    }

    public override IEnumerable<Sollavo.Core.Matrix.IItemWithMatrixPos<Variant>> ItemsInRangeWithPosition(
      MatrixRange subRange, MissingItemHandling missingItemHandling = MissingItemHandling.Omit)
    {
      return subRange.Cells.Select(EvaluateWithPos);
    }

    public override System.Collections.Generic.IList<string> ColumnNames
    {
      get
      {
        return _array.ColumnNames;
      }
    }

    public override int FindColumn(string name)
    {
      return _array.FindColumn(name);
    }

    public override IRowAssociations RowAssociations
    {
      get
      {
        return _rowAssociations ?? _array.RowAssociations;
      }
    }

    public void SetRowAssociations(IRowAssociations rowAssociations)
    {
      _rowAssociations = rowAssociations;
    }

    public IValueArray Inner
    {
      get { return _array; }
    }

    public override bool ArrayEquals(IValueArray other)
    {
      var curryingOther = other as ArrayElementwiseCurryingAdapter<TState>;
      if (curryingOther == null)
      {
        return false;
      }
      // Source arrays must share the same container id before their contents are compared.
      if (_array.ContainerUniformId != curryingOther._array.ContainerUniformId)
      {
        return false;
      }

      if (_arguments.Length != curryingOther._arguments.Length)
      {
        return false;
      }

      for (int i = 0; i < _arguments.Length; i++)
      {
        Variant curArg = _arguments[i];
        Variant compArg = curryingOther._arguments[i];

        // Every argument must be an array equal to its counterpart; a scalar argument on this side
        // makes the adapters unequal even if both sides hold the same scalar.
        IValueArray curArgArray = curArg.AsObject as IValueArray;
        IValueArray compArgArray = compArg.AsObject as IValueArray;
        if (curArgArray != null)
        {
          if (!curArgArray.ArrayEquals(compArgArray))
          {
            return false;
          }
        }
        else
        {
          return false;
        }
      }

      // Only state implementing IStructuralEquatable is compared here, element-wise with
      // StateComparer; other state types are not compared.
      if (_state is IStructuralEquatable)
      {
        if (!((IStructuralEquatable)_state).Equals(curryingOther._state, StateComparer.Default))
        {
          return false;
        }
      }

      // Adapters carrying DoubleAggregatorState never compare equal, whatever else matches.
      if (_state is DoubleAggregatorState)
      {
        return false;
      }

      return _array.ArrayEquals(curryingOther._array);
    }
  }
}
