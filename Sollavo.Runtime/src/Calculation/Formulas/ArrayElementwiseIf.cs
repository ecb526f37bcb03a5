/*
 * Computes an elementwise IF over a condition array without storing results: each cell is
 * recomputed on request. For each position, the condition item is resolved, tested with a
 * ConditionVisitor, and the cell takes the true or the false branch. When the chosen branch is an
 * array or array reference, the value at the same position is taken from it, and StickyEmpty is
 * used when that position lies outside its range. Shape, range, column names and column lookup all
 * come from the condition array. Verify and AssociatedRow choose a branch the same way, then defer
 * to that branch.
 */
using System.Collections.Generic;
using System.Linq;
using Sollavo.Core.Matrix;
using Sollavo.Core.Values;
using Sollavo.Runtime.Calculation.FunctionSupport;
using Sollavo.Runtime.Calculation.Formulas.Evaluation;
using Sollavo.Runtime.Calculation.Reference;
using Sollavo.Runtime.Calculation.Values;
using Sollavo.Runtime.Calculation.Values.Arrays;

namespace Sollavo.Runtime.Calculation.Formulas;

public class ArrayElementwiseIf :
  VersionedDerivedArray,
  IRowAssociations
{
  private readonly IValueArray _array;
  private readonly Variant _trueResult;
  private readonly Variant _falseResult;
  private readonly IRuntimeFunctionContext _baseContext;
  private readonly ConditionVisitor _visitor;

  public override object CacheInfo {
    get { return _array; }
  }

  /// <summary>
  /// Both branches are deep-resolved once, here, so every later evaluation reuses the resolved
  /// values. Condition items are resolved again at each lookup.
  /// </summary>
  public ArrayElementwiseIf(IValueArray array, IRuntimeFunctionContext baseContext, Variant trueResult, Variant falseResult) : base(array) {
    _array = array;
    _falseResult = baseContext.DeepResolveToValue(falseResult);
    _trueResult = baseContext.DeepResolveToValue(trueResult);
    _baseContext = baseContext;
    _visitor = new ConditionVisitor();
  }

  /// <summary>
  /// Picks the branch for pos the same way Evaluate does. An array branch verifies its own item at
  /// pos. An array reference verifies the position it references inside its inner array. A scalar
  /// branch verifies itself.
  /// </summary>
  public override bool Verify(MatrixPos pos, bool isZeroSignificant) {
    var trueArray = _trueResult.AsObject as IValueArray;
    var falseArray = _falseResult.AsObject as IValueArray;

    var item = _array.GetItem(pos);
    item = DeepResolveToValueVisitor.Resolve(_baseContext, item);
    var evalResult = RuntimeValueProxy.Accept(_baseContext, item, _visitor);
    IValueArray matchingArray = evalResult.Value ? trueArray : falseArray;
    if (matchingArray == null) {
      var matchingResult = evalResult.Value ? _trueResult : _falseResult;
      // A null branch counts as not verified rather than throwing.
      if (ReferenceEquals(matchingResult, null)) {
        return false;
      }
      if (matchingResult.IsArrayRef()) {
        var arrayRef = matchingResult.AsObject as IValueArrayRef;
        return arrayRef.Array.Inner.Verify(arrayRef.ReferencedPosition, isZeroSignificant);
      }
      return matchingResult.Verify(isZeroSignificant);
    }
    return matchingArray.Verify(pos, isZeroSignificant);
  }

  /// <summary>
  /// Two instances are equal only if their condition arrays are ArrayEquals and both branch pairs
  /// match. An array branch must face an array branch with the very same ContainerUniformId object
  /// before the full ArrayEquals runs. A non-array branch is compared with Variant.Equals.
  /// </summary>
  public override bool ArrayEquals(IValueArray other) {
    var otherEIf = other as ArrayElementwiseIf;
    if (otherEIf == null) {
      return false;
    }
    if (!_array.ArrayEquals(otherEIf._array)) {
      return false;
    }

    var trueArray = _trueResult.AsObject as IValueArray;
    var falseArray = _falseResult.AsObject as IValueArray;
    var otherArray1 = otherEIf._trueResult.AsObject as IValueArray;
    var otherArray2 = otherEIf._falseResult.AsObject as IValueArray;
    bool arraysEqual1 = false;
    bool arraysEqual2 = false;

    if (trueArray != null) {
      if (otherArray1 == null) {
        return false;
      }
      // The identity check on ContainerUniformId is cheap, so mismatched containers are rejected
      // before the elementwise comparison.
      if (!ReferenceEquals(trueArray.ContainerUniformId, otherArray1.ContainerUniformId)) {
        return false;
      }
      arraysEqual1 = trueArray.ArrayEquals(otherArray1);
    } else {
      arraysEqual1 = _trueResult.Equals(otherEIf._trueResult);
    }
    if (!arraysEqual1) {
      return false;
    }
    if (falseArray != null) {
      if (otherArray2 == null) {
        return false;
      }
      if (!ReferenceEquals(falseArray.ContainerUniformId, otherArray2.ContainerUniformId)) {
        return false;
      }
      arraysEqual2 = falseArray.ArrayEquals(otherArray2);
    } else {
      arraysEqual2 = _falseResult.Equals(otherEIf._falseResult);
    }
    return arraysEqual2;
  }

  /// <summary>
  /// Only the two branches are consulted here, and only when they hold arrays. Scalar branches and
  /// the condition array never make this true.
  /// </summary>
  public override bool UsesArrayRefs {
    get {
      var trueArray = _trueResult.AsObject as IValueArray;
      var falseArray = _falseResult.AsObject as IValueArray;
      if (trueArray != null) {
        if (trueArray.UsesArrayRefs) {
          return true;
        }
      }
      if (falseArray != null) {
        if (falseArray.UsesArrayRefs) {
          return true;
        }
      }
      return false;
    }
  }

  /// <summary>
  /// Lazy: each enumeration re-evaluates every cell of the condition range in its order.
  /// </summary>
  public override IEnumerable<Variant> Items {
    get {
      return _array.Range.Cells.Select(Evaluate);
    }
  }

  IItemWithMatrixPos<Variant> EvaluateWithPos(MatrixPos pos) {
    return ItemWithMatrixPos.Create(pos, Evaluate(pos));
  }

  /// <summary>
  /// A condition that yields an error becomes that error value, so no branch is taken. For example,
  /// if the condition at (2,1) is true and the true branch is an array whose range covers only row
  /// 1, the result is StickyEmpty. If the range covers row 2, the result is that array's item at
  /// (2,1).
  /// </summary>
  Variant Evaluate(MatrixPos pos) {
    var item = _array.GetItem(pos);
    item = DeepResolveToValueVisitor.Resolve(_baseContext, item);
    var evalResult = RuntimeValueProxy.Accept(_baseContext, item, _visitor);
    if (evalResult.GotError) {
      return RuntimeValueProxy.Create(evalResult.Error);
    }
    var result = evalResult.Value ? _trueResult : _falseResult;
    switch (result.GetValueType()) {
      case VariantTypeInfo.ValueArray:
      case VariantTypeInfo.ValueArrayRef: {
        var arrayResult = result.ActualValue<IValueArray>();
        if (!arrayResult.Range.Contains(pos)) {
          return Variant.StickyEmpty;
        }
        return arrayResult.GetItem(pos);
      }
      default:
        return result;
    }
  }

  public override int NumRows {
    get { return _array.NumRows; }
  }

  public override int NumCols {
    get { return _array.NumCols; }
  }

  public override MatrixRange Range {
    get { return _array.Range; }
  }

  public override Variant GetItem(MatrixPos position) {
    return Evaluate(position);
  }

  /// <summary>
  /// The cells of subRange are evaluated as given, with no clipping to the condition range.
  /// </summary>
  public override IEnumerable<Variant> ItemsInRange(MatrixRange subRange) {
    return subRange.Cells.Select(Evaluate);
  }

  /// <summary>
  /// Each cell of the condition range is paired with its evaluated value.
  /// </summary>
  public override IEnumerable<IItemWithMatrixPos<Variant>> ItemsWithPosition(MissingItemHandling missingItemHandling) {
    return _array.Range.Cells.Select(EvaluateWithPos);
  }

  public override IEnumerable<IItemWithMatrixPos<Variant>> ItemsInRangeWithPosition(MatrixRange subRange, MissingItemHandling missingItemHandling) {
    return subRange.Cells.Select(EvaluateWithPos);
  }

  public override IList<string> ColumnNames {
    get {
      return _array.ColumnNames;
    }
  }

  public override int FindColumn(string name) {
    return _array.FindColumn(name);
  }

  /// <summary>
  /// The instance itself answers row-association queries through AssociatedRow below.
  /// </summary>
  public override IRowAssociations RowAssociations {
    get { return this; }
  }

  /// <summary>
  /// The condition array's own association wins when it names an array. Otherwise the condition in
  /// column 1 of rowNum picks a branch. For example, rowNum 3 tests the item at (3,1). If that
  /// branch holds an array, its association for the same row is returned. Otherwise the condition
  /// array's empty result is returned.
  /// </summary>
  public RowAssociation AssociatedRow(int rowNum) {
    var result = _array.RowAssociations.AssociatedRow(rowNum);
    if (result.AssociatedArray != null) {
      return result;
    }
    var item = _array.GetItem(MatrixPos.Create(rowNum, 1));
    item = DeepResolveToValueVisitor.Resolve(this._baseContext, item);
    var evalResult = RuntimeValueProxy.Accept(_baseContext, item, _visitor);
    var array2 = (evalResult.Value ? _trueResult : _falseResult).AsObject as IValueArray;
    if (array2 == null) {
      return result;
    }
    return array2.RowAssociations.AssociatedRow(rowNum);
  }
}
