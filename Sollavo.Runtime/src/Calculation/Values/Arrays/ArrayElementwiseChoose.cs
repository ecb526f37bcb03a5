/*
 * Presents, cell by cell, the result of choosing among a list of arguments by an index array,
 * without storing any results. Each read of a cell takes the index at the same position in the
 * source array and picks the matching argument, counting from 1. If that argument is itself an
 * array, it is read at that same position. Shape, range, column names and row associations all
 * come from the index array, which also serves as cache info. Arguments are resolved to values
 * once at construction, and every later read recomputes lazily.
 */
namespace Sollavo.Runtime.Calculation.Values.Arrays
{
  using System;
  using System.Collections.Generic;
  using System.Linq;

  using Sollavo.Core;
  using Sollavo.Core.Matrix;
  using Sollavo.Core.Values;
  using Sollavo.Runtime.Calculation.FunctionSupport;
  using Sollavo.Runtime.Calculation.FunctionSupport.Currying;
  using Sollavo.Runtime.Calculation.Functions;
  using Sollavo.Runtime.Calculation.Reference;
  using Sollavo.Runtime.Calculation.Values;

  public class ArrayElementwiseChoose : VersionedDerivedArray
  {
    #region - fields and such -

    private readonly IValueArray _array;
    private readonly Variant[] _arguments;
    private readonly IRuntimeFunctionContext _baseContext;

    public override object CacheInfo
    {
      get { return _array; }
    }

    #endregion

    #region - constructors -

    public ArrayElementwiseChoose(IValueArray array, Variant[] arguments, IRuntimeFunctionContext baseContext)
      : base(array)
    {
      // The caller's array is kept and then overwritten in place with deep-resolved values, so
      // references are resolved once rather than on every cell read.
      _arguments = arguments;
      for (int i = 0; i < arguments.Length; i++)
      {
        arguments[i] = baseContext.DeepResolveToValue(arguments[i]);
      }
      _array = array;
      _baseContext = baseContext;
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
      Variant arrayValue = _array.GetItem(pos);
      bool conversionError = false;

      // Error cells in the index array pass through unchanged instead of being reported as an
      // invalid index.
      if (arrayValue.ValueType.TypeNum == VariantTypeInfo.Error)
      {
        return arrayValue;
      }

      // The cast truncates toward zero: 2.7 picks the second argument and 0.9 becomes 0, which the
      // range check then rejects.
      int index = (int)_baseContext.ResolveToNumber(arrayValue, ref conversionError);

      // Indices count from 1: with three arguments, only 1, 2 or 3 are accepted.
      if (index < 1 || index > _arguments.Length)
      {
        conversionError = true;
      }

      if (conversionError)
      {
        return RuntimeValueProxy.RuntimeErrorInvalidValue;
      }

      Variant choice = _arguments[index - 1];
      IValueArray choiceAsArray;
      var val = choice.GetValueType();
      if (val == VariantTypeInfo.ValueArray || val == VariantTypeInfo.CellDataArray)
      {
        // Handle the array case specially, getting the corresponding value in the array.
        choiceAsArray = choice.ActualValue<IValueArray>();
        // A chosen array smaller than the index array yields Empty for positions it does not
        // cover.
        if (!choiceAsArray.Range.Contains(pos))
        {
          return RuntimeValueProxy.Empty;
        }
        return choiceAsArray.GetItem(pos);
      }
      else
      {
        // For scalars just return the value as-is.
        return choice;
      }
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

    /// <summary>
    /// Every cell of the range is evaluated; the missing-item setting is not consulted.
    /// </summary>
    public override IEnumerable<IItemWithMatrixPos<Variant>> ItemsWithPosition(MissingItemHandling missingItemHandling = MissingItemHandling.Omit)
    {
      return _array.Range.Cells.Select(EvaluateWithPos);
    }

    public override IEnumerable<IItemWithMatrixPos<Variant>> ItemsInRangeWithPosition(MatrixRange subRange, MissingItemHandling missingItemHandling = MissingItemHandling.Omit)
    {
      return subRange.Cells.Select(EvaluateWithPos);
    }

    public override IList<string> ColumnNames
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
        return _array.RowAssociations;
      }
    }
  }
}
