/*
 * Static helpers that read, write and index value arrays, plus two packed structs for cell
 * references that carry absolute/relative flags. Reads and writes send cell data arrays
 * (ICellDataArray) to their slot objects and otherwise go through ValueArray, following any
 * IValueArrayRef stored in a cell recursively until a plain value or a cell data array is reached.
 * The row helpers sort 1-based row numbers through ArrayRowComparer, which passes each comparison
 * to CompareRowsBySelectedColumns with the caller's context and double-dispatch comparer. The
 * index helpers turn a number or column name into a checked 1-based index and report failure
 * through a ref flag instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Sollavo.Core.Matrix;
using Sollavo.Core.Values;
using Sollavo.Runtime.Calculation.FunctionSupport;
using Sollavo.Runtime.Calculation.Values.Arrays;

namespace Sollavo.Runtime.Calculation.Values;

public static class ArrayValueExtensions
{
    #region IValueArrayBase

    public static bool IsDerivedArray(this IValueArrayBase array)
    {
        // primary data arrays (CDAs or the StdArrays inside them) are not derived
        return !array.IsPrimaryDataArray;
    }

    public static void InsertColumn(this IValueArrayBase array, int columnIndex, string name)
    {
        // Columns are inserted before naming, since SetColumnName needs the column at columnIndex
        // to exist already.
        array.InsertColumns(columnIndex, 1);
        array.SetColumnName(columnIndex, name);
    }

    public static Variant MakeReference(this IValueArrayBase array, MatrixPos pos)
    {
        // A cell data array yields a proxy value bound to the array and position rather than the
        // stored content; any other array returns the item at pos as stored, which may itself be
        // an array reference.
        return array.IsCellDataArray
            ? RuntimeValueProxy.Proxy.CreateValue((ICellDataArray)array, pos)
            : array.ValueArray.GetItem(pos);
    }

    public static Variant GetDirectlyReferencedValue(this IValueArrayRef arrayRef)
    {
        // Looks through exactly one level: if the referenced item is itself a reference, it is
        // returned unresolved. An invalid referenced position yields the runtime invalid-reference
        // error instead of a read.
        return arrayRef.ReferencedPosition.Invalid
            ? RuntimeValueProxy.RuntimeErrorInvalidReference
            : arrayRef.Array.ValueArray.GetItem(arrayRef.ReferencedPosition);
    }

    /// <summary>
    /// Recurses through chains of references until the item is not an IValueArrayRef; unlike
    /// GetDirectlyReferencedValue it does not test ReferencedPosition.Invalid first.
    /// </summary>
    public static Variant FollowRefsToValue(this IValueArrayRef arrayRef)
    {
        var val = arrayRef.Array.ValueArray.GetItem(arrayRef.ReferencedPosition);

        return val.IsArrayRef() ? val.ActualValue<IValueArrayRef>().FollowRefsToValue() : val;
    }

    /// <summary>
    /// Returns true whenever the chain reaches a cell data array. The deepest slot found is
    /// preferred, and if a further reference from a slot cannot be followed, that slot itself is
    /// the result. Plain arrays succeed only through a reference that leads into a cell data array;
    /// otherwise slot is null and the result is false.
    /// </summary>
    public static bool TryFollowRefsToDataSlot(this IValueArrayRef arrayRef, out ICellData? slot)
    {
        // Special handling in the case of a CDA - we can get all the info.
        if (arrayRef.Array is ICellDataArray cda)
        {
            var sl = cda.GetItem(arrayRef.ReferencedPosition);

            if (sl.Value.IsArrayRef() && sl.Value.ActualValue<IValueArrayRef>().TryFollowRefsToDataSlot(out slot))
                return true;

            slot = sl;
            return true;
        }

        var tmp = arrayRef.Array.ValueArray.GetItem(arrayRef.ReferencedPosition);

        if (tmp.IsArrayRef())
        {
            if (tmp.ActualValue<IValueArrayRef>().TryFollowRefsToDataSlot(out slot))
                return true;
        }

        slot = null;
        return false;
    }

    /// <summary>
    /// Cell data arrays answer directly from the slot's CalculatedValue; everything else is
    /// resolved against the standard array view.
    /// </summary>
    public static Variant ResolveCalculatedValue(this IValueArrayBase array, MatrixPos pos)
    {
        if (array is ICellDataArray cda)
            return cda.GetItem(pos, true).CalculatedValue;

        return ResolveCalculatedValue(array.ValueArray, pos);
    }

    public static Variant ResolveCalculatedValue(this IValueArray array, MatrixPos pos)
    {
        var val = array.GetItem(pos);

        if (val.IsArrayRef())
        {
            var arrayRef = val.ActualValue<IValueArrayRef>();
            // Re-entering through the IValueArrayBase overload means a chain that ends in a cell
            // data array reads that slot's CalculatedValue.
            return ResolveCalculatedValue(arrayRef.Array, arrayRef.ReferencedPosition);
        }

        // it is possible for a value to be stored in a UDA which is a UDA ref to an "input" value.  Only derived
        // arrays can have calculated values
        return array.IsDerivedArray() ? val : Variant.Unset;
    }

    /// <summary>
    /// Mirrors ResolveCalculatedValue but reads EnteredValue; a plain value is returned only from a
    /// primary data array, since derived arrays hold no entered data.
    /// </summary>
    public static Variant ResolveEnteredValue(this IValueArrayBase array, MatrixPos pos)
    {
        if (array is ICellDataArray cda)
            return cda.GetItem(pos, true).EnteredValue;

        return ResolveEnteredValue(array.ValueArray, pos);
    }

    public static Variant ResolveEnteredValue(this IValueArray array, MatrixPos pos)
    {
        var val = array.GetItem(pos);

        if (val.IsArrayRef())
        {
            var arrayRef = val.ActualValue<IValueArrayRef>();
            return ResolveEnteredValue(arrayRef.Array, arrayRef.ReferencedPosition);
        }

        // An IValueArray that is itself a cell data array reads EnteredValue from its slot before
        // the primary-array test.
        if (array is ICellDataArray cda)
            return cda.GetItem(pos, true).EnteredValue;

        // a user data array may contain an arrayRef or a standard value.
        return array.IsPrimaryDataArray ? val : Variant.Unset;
    }

    /// <summary>
    /// The effective value is the slot's Value for cell data arrays; otherwise it is whatever the
    /// reference chain ends on, whether the array is primary or derived.
    /// </summary>
    public static Variant ResolveEffectiveValue(this IValueArrayBase array, MatrixPos pos)
    {
        if (array is ICellDataArray cda)
            return cda.GetItem(pos, true).Value;

        return ResolveEffectiveValue(array.ValueArray, pos);
    }

    public static Variant ResolveEffectiveValue(this IValueArray array, MatrixPos pos)
    {
        var val = array.GetItem(pos);

        if (val.IsArrayRef())
        {
            var arrayRef = val.ActualValue<IValueArrayRef>();
            return ResolveEffectiveValue(arrayRef.Array, arrayRef.ReferencedPosition);
        }

        return val;
    }

    /// <summary>
    /// Writes into a cell data array always succeed by replacing the slot's Value. For other arrays
    /// the write lands at the end of any reference chain, and only a primary data array takes it;
    /// derived arrays report false rather than reaching their SetItem, which throws.
    /// </summary>
    public static bool TryEnterValue(this IValueArrayBase array, MatrixPos pos, Variant value)
    {
        if (array is ICellDataArray cda)
        {
            cda.GetItem(pos, true).Value = value;

            return true;
        }

        return TryEnterValueInStdArray(array.ValueArray, pos, value);
    }

    public static bool TryEnterValueInStdArray(IValueArray array, MatrixPos pos, Variant value)
    {
        var val = array.GetItem(pos);

        if (val.IsArrayRef())
        {
            var arrayRef = val.ActualValue<IValueArrayRef>();
            // Re-entering TryEnterValue lets a reference that points into a cell data array write
            // that slot.
            return TryEnterValue(arrayRef.Array, arrayRef.ReferencedPosition, value);
        }

        if (array.IsPrimaryDataArray)
        {
            array.SetItem(pos, value);
            return true;
        }

        return false;
    }

    // Implementes H2S(#)::=..., My_Trans[ColHeadings(My_Trans)#][""]
    public static int[] GenerateRowGroups(this IValueArray array, IEnumerable<int> colIndices,
                                          IRuntimeFunctionContext context, IRuntimeValueDoubleDispatch<int> comparer)
    {
        int numRows = array.NumRows;

        // An empty array gives an empty result, which also keeps groups[0] below from being read.
        if (numRows == 0)
            return new int[0];

        var rowComparer = new ArrayRowComparer(array, colIndices, context, comparer);
        // The result holds, for each row r, its group number at index r-1; numbers rise from 1 in
        // sorted order. Example: four rows keyed B, A, B, C under an ascending comparer sort to
        // rows 2,1,3,4, so row 2 gets group 1, rows 1 and 3 group 2, row 4 group 3, giving
        // [2,1,2,3].
        var groups = Enumerable.Range(1, numRows).OrderBy(k => k, rowComparer).ToArray();
        var result = new int[numRows];

        int group = 1;
        result[groups[0] - 1] = group;

        for (int i = 1; i < numRows; i++)
        {
            // Only neighbours in sorted order are compared, so a new group number starts at each
            // change between adjacent rows.
            if (rowComparer.Compare(groups[i], groups[i - 1]) != 0)
                group += 1;
            result[groups[i] - 1] = group;
        }

        return result;
    }
    
    // Implements My_TransSorted::=...
    public static int[] SortRowsBySelectedColumns(this IValueArray array, IEnumerable<int> colIndices,
                                                  IRuntimeFunctionContext context, IRuntimeValueDoubleDispatch<int> comparer)
    {
        var rowComparer = new ArrayRowComparer(array, colIndices, context, comparer);
        // Returns 1-based row numbers in sorted order, not the sorted data; OrderBy is stable, so
        // rows that compare equal keep their original relative order.
        return Enumerable.Range(1, array.NumRows).OrderBy(k => k, rowComparer).ToArray();
    }

   public static int CompareRowsBySelectedColumns(this IValueArray array, IEnumerable<int> colIndices,
                                                   int row1, int row2, IRuntimeFunctionContext context,
                                                   IRuntimeValueDoubleDispatch<int> comparer)
    {
        // Adapts the double-dispatch comparer into a delegate: each pair of cell values is
        // compared by value1.Accept(context, value2, comparer), and the delegate overload decides
        // how the selected columns combine.
        return array.CompareRowsBySelectedColumns(colIndices, row1, row2, 
                                                  (value1, value2) => value1.Accept(context, value2, comparer));
    }

    public static int GetValidColumnIndex(this IValueArrayBase array, Variant nameOrIndex, bool allowNeg, ref bool gotError)
    {
        int index = 0;

        switch (nameOrIndex.GetValueType())
        {
            case VariantTypeInfo.Double:
                // The cast truncates toward zero, so 2.9 selects column 2.
                index = (int)nameOrIndex.ActualValue<double>();
                break;
            case VariantTypeInfo.Int32:
                index = nameOrIndex.ActualValue<int>();
                break;
            case VariantTypeInfo.String:
                string name = nameOrIndex.ActualValue<string>();
                // With allowNeg a leading "-" is stripped and the found index negated: "-Price"
                // with Price in column 3 gives -3. An unknown name gives 0 from FindColumn, and
                // other value types leave index at 0; both fail the check below.
                if (name.StartsWith("-") & allowNeg)
                {
                    index = -array.FindColumn(name.Substring(1));
                }
                else
                {
                    index = array.FindColumn(name);
                }
                break;
        }

        // The magnitude must lie in 1..NumCols, and a negative index passes only with allowNeg; on
        // failure gotError is set and 0 returned. gotError is never reset to false, so one flag
        // can collect errors across several lookups.
        if ((index < 0 & !allowNeg) || (Math.Abs(index) < 1 || Math.Abs(index) > array.NumCols))
        {
            gotError = true;
            index = 0;
        }

        return index;
    }

    /// <summary>
    /// Same rules for rows but with no names or negatives: numbers are truncated and must lie in
    /// 1..NumRows, else gotError is set and 0 returned; a string index always fails.
    /// </summary>
    public static int GetValidRowNumber(this IValueArrayBase array, Variant indexValue, ref bool gotError)
    {
        int index = 0;

        switch (indexValue.GetValueType())
        {
            case VariantTypeInfo.Double:
                index = (int)indexValue.ActualValue<double>();
                break;
            case VariantTypeInfo.Int32:
                index = indexValue.ActualValue<int>();
                break;
        }

        if (index < 1 || index > array.NumRows)
        {
            gotError = true;
            index = 0;
        }

        return index;
    }

    public static bool IsAssociated(this RowAssociation rowAssoc)
    {
        // A row counts as associated only when it has both a non-empty array unique id and a
        // nonzero row id.
        return !string.IsNullOrEmpty(rowAssoc.ArrayUniqueId) && rowAssoc.RowUniqueId != 0;
    }

    /// <summary>
    /// Lets LINQ ordering sort 1-based row numbers by the selected columns; the column sequence is
    /// stored as given and handed on to every comparison.
    /// </summary>
    public class ArrayRowComparer : IComparer<int>
    {
        private readonly IValueArray _array;
        private readonly IEnumerable<int> _colIndices;
        private readonly IRuntimeFunctionContext _context;
        private readonly IRuntimeValueDoubleDispatch<int> _comparer;

        public ArrayRowComparer(IValueArray array, 
                                IEnumerable<int> colIndices,
                                IRuntimeFunctionContext context,
                                IRuntimeValueDoubleDispatch<int> comparer)
        {
            _array = array;
            _colIndices = colIndices;
            _context = context;
            _comparer = comparer;
        }

        public int Compare(int row1, int row2)
        {
            return _array.CompareRowsBySelectedColumns(_colIndices, row1, row2, _context, _comparer);
        }
    }

    #endregion IValueArrayBase
}

#region Structs

/// <summary>
/// Packs a 1-based row and column into the low 31 bits of each word, using the top bit as a
/// relative-reference flag: bit clear means absolute. int.MinValue in the constructors is that same
/// top bit. Example: row 5 relative is stored as 0x80000005, so Row reads 5 and RowIsAbsolute reads
/// false.
/// </summary>
public struct CellPosWithAboluteInformation
{
    private const uint RelativeReferenceFlag = 0x80000000;
    private const uint NumMask = 0x7FFFFFFF;

    private uint _rowAndAbsFlag;
    private uint _colAndAbsFlag;

    public CellPosWithAboluteInformation(MatrixPos pos, bool rowAbs, bool colAbs)
    {
        _rowAndAbsFlag = (uint)(pos.Row | (rowAbs ? 0 : int.MinValue));
        _colAndAbsFlag = (uint)(pos.Column | (colAbs ? 0 : int.MinValue));
    }

    public CellPosWithAboluteInformation(int row, bool rowAbs, int col, bool colAbs)
    {
        _rowAndAbsFlag = (uint)(row | (rowAbs ? 0 : int.MinValue));
        _colAndAbsFlag = (uint)(col | (colAbs ? 0 : int.MinValue));
    }

    public int Row
    {
        get => (int)(_rowAndAbsFlag & 0x7FFFFFFF);
        // The setter keeps the existing flag bit and ORs in the new number, so changing the row
        // leaves its absolute/relative state alone.
        set => _rowAndAbsFlag = (_rowAndAbsFlag & RelativeReferenceFlag) | (uint)value;
    }

    public int Column
    {
        get => (int)(_colAndAbsFlag & 0x7FFFFFFF);
        set => _colAndAbsFlag = (_colAndAbsFlag & RelativeReferenceFlag) | (uint)value;
    }

    public bool RowIsAbsolute
    {
        get => (_rowAndAbsFlag & RelativeReferenceFlag) == 0;
        set
        {
            if (value)
                _rowAndAbsFlag &= NumMask;
            else
                _rowAndAbsFlag |= RelativeReferenceFlag;
        }
    }

    public bool ColumnIsAbsolute
    {
        get => (_colAndAbsFlag & RelativeReferenceFlag) == 0;
        set
        {
            if (value)
                _colAndAbsFlag &= NumMask;
            else
                _colAndAbsFlag |= RelativeReferenceFlag;
        }
    }

    public MatrixPos Position => MatrixPos.Create(Row, Column);


    /// <summary>
    /// The conversion keeps only the numbers and drops both flags.
    /// </summary>
    public static implicit operator MatrixPos(CellPosWithAboluteInformation cell)
    {
        return new MatrixPos(cell.Row, cell.Column);
    }

    public override string ToString()
    {
        return MatrixReferenceParser.A1Reference(RowIsAbsolute, Row, ColumnIsAbsolute, Column);
    }

    /// <summary>
    /// The offset applies to the 1-based numbers and keeps each flag: row 3 relative shifted by 2
    /// becomes row 5, still relative. The flags do not decide whether a coordinate moves.
    /// </summary>
    public CellPosWithAboluteInformation Offset(int rowOffset, int colOffset)
    {
        // Note: NOT zero based here
        var cellRef = new CellPosWithAboluteInformation
        {
            _rowAndAbsFlag = ((uint)(Row + rowOffset)) | (_rowAndAbsFlag & RelativeReferenceFlag),
            _colAndAbsFlag = ((uint)(Column + colOffset)) | (_colAndAbsFlag & RelativeReferenceFlag),
        };

        return cellRef;
    }

    /// <summary>
    /// Rows and columns start at 1, so a zero in either marks an invalid position.
    /// </summary>
    public bool Invalid => Row < 1 || Column < 1;

    /// <summary>
    /// Nice name for constructor...
    /// </summary>
    public static CellPosWithAboluteInformation Create(MatrixPos pos, bool rowAbs = true, bool colAbs = true)
    {
        return new CellPosWithAboluteInformation(pos, rowAbs, colAbs);
    }
}

/// <summary>
/// A range held as two flagged corner cells; converting to MatrixRange drops the flags through the
/// cell conversion to MatrixPos.
/// </summary>
public struct CellRangeWithAbsoluteInformation
{
    public CellPosWithAboluteInformation Cell1;
    public CellPosWithAboluteInformation Cell2;

    public CellRangeWithAbsoluteInformation(MatrixRange range, bool row1Abs = true, bool col1Abs = true, bool row2Abs = true, bool col2Abs = true)
    {
        Cell1 = new CellPosWithAboluteInformation(range.Cell1, row1Abs, col1Abs);
        Cell2 = new CellPosWithAboluteInformation(range.Cell2, row2Abs, col2Abs);
    }

    public CellRangeWithAbsoluteInformation(string refString)
    {
        MatrixRange pos;
        bool row1Abs, row2Abs, col1Abs, col2Abs;
        // StringToRef supplies both corner positions and the four absolute flags that the corners
        // are built from.
        MatrixReferenceParser.StringToRef(refString, out pos, out row1Abs, out col1Abs, out row2Abs, out col2Abs, true);
        Cell1 = new CellPosWithAboluteInformation(pos.Row1, row1Abs, pos.Column1, col1Abs);
        Cell2 = new CellPosWithAboluteInformation(pos.Row2, row2Abs, pos.Column2, col2Abs);
    }

    public MatrixRange Position
    {
        get
        {
            return new MatrixRange(Cell1, Cell2);
        }
    }

    public static implicit operator MatrixRange(CellRangeWithAbsoluteInformation cellRange)
    {
        return new MatrixRange(cellRange.Cell1, cellRange.Cell2);
    }

    public override string ToString()
    {
        // Each corner formats itself through its own ToString, joined by a colon.
        return Cell1 + ":" + Cell2;
    }
}
#endregion Structs
