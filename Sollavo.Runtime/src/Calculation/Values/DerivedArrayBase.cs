/*
 * Abstract base for read-only arrays whose contents are computed by subclasses, which supply
 * version, range, row and column counts, items and row associations. The mutating members throw,
 * and IsPrimaryDataArray is false, so helpers such as TryEnterValue report false instead of
 * writing. Equality is by identity, ValueArray returns the instance itself, and column names
 * default to a list sized by NumCols.
 */
using System;
using System.Collections.Generic;
using Sollavo.Core.Matrix;
using Sollavo.Core.Values;
using Sollavo.Runtime.Calculation.Values.Arrays;
using Sollavo.Runtime.UniformIds;

namespace Sollavo.Runtime.Calculation.Values;

// Shared behavior for all concrete Derived array classes
public abstract class DerivedArrayBase : IValueArray
{
    #region IMatrixBase

    public abstract long Version { get; }

    /// <summary>
    /// A row and col count of zero returns a MatrixRange with two invalid MatrixPos objects.
    /// </summary>
    public abstract MatrixRange Range { get; }

    public abstract Variant GetItem(MatrixPos position);
        
    public abstract IEnumerable<Variant> Items { get; }

    /// <summary>
    /// Return only the items in the range that are present.  Also, it is legal to request an empty range,
    /// In which case the result will be zero elements long.
    /// </summary>
    /// <param name="subRange"></param>
    /// <returns></returns>
    public abstract IEnumerable<Variant> ItemsInRange(MatrixRange subRange);
        
    public abstract IEnumerable<IItemWithMatrixPos<Variant>> ItemsWithPosition(MissingItemHandling missingItemHandling);

    public abstract IEnumerable<IItemWithMatrixPos<Variant>> ItemsInRangeWithPosition( MatrixRange subRange, MissingItemHandling missingItemHandling);
        
    public virtual bool Verify(MatrixPos pos, bool isZeroSignificant)
    {
        var val = GetItem(pos);

        // A stored array reference is followed one level into the target array's Inner matrix and
        // verified at the referenced position there; any other value verifies itself with the same
        // isZeroSignificant setting.
        return val.IsArrayRef() ? ((IValueArrayRef)val.AsObject!).Array.Inner.Verify(((IValueArrayRef)val.AsObject!).ReferencedPosition, isZeroSignificant) : val.Verify(isZeroSignificant);
    }

    #endregion IMatrixBase

    #region IValueArray

    /// <summary>
    /// Two separate instances with equal contents still compare unequal.
    /// </summary>
    public virtual bool ArrayEquals(IValueArray other) => this == other;  // all derived arrays are shared

    public virtual bool UsesArrayRefs => false;

    /// <summary>
    /// Rows carry no identity of their own: every row reports an empty Guid.
    /// </summary>
    public virtual Variant GetRowId(int row) => Variant.Create(Guid.Empty);

    #endregion IValueArray

    #region IValueArrayBase
    public abstract  int NumRows { get; }

    public abstract int NumCols { get; }

        public bool IsPrimaryDataArray => false;

    public bool IsCellDataArray => false;

    public abstract IRowAssociations RowAssociations { get; }

    public void Initialize(int numRows, IList<string> columnNames)
    {
        throw new InvalidOperationException("Cannot initialize a derived array!");
    }


    public void SetColumnName(int column, string name)
    {
        throw new NotSupportedException("SetColumnName not supported on Derived Arrays");  
    }

    public virtual void SetItem(MatrixPos position, Variant item)
    {
        throw new InvalidOperationException("SetItem not supported on derived arrays");
    }

    public string Name => String.Empty;

    /// <summary>
    /// A new list is built on each access, sized to the current NumCols.
    /// </summary>
    public virtual IList<string> ColumnNames => new EmptyNameColumnNameList(NumCols);

    public virtual int FindColumn(string name)
    {
        // Matching ignores case and turns the 0-based list index into a 1-based column; a missing
        // name gives -1 + 1 = 0, which GetValidColumnIndex treats as an error.
        return this.ColumnNames.IndexOf(name, StringComparison.OrdinalIgnoreCase) + 1;
    }

    public Variant GetOrCreateItem(MatrixPos position, out bool created)
    {
        // Nothing is ever created here; created is always false and the call is a plain GetItem.
        created = false;
        return GetItem(position);
    }

    public void Clear()
    {
        throw new InvalidOperationException("ReadOnly");
    }

    public void ClearRange(MatrixRange range)
    {
        throw new InvalidOperationException("ReadOnly");
    }

    public bool HasAutoNumberColumn => false;

    public virtual IUniformId? ContainerUniformId => null;

    public virtual void InsertRows(int row, int count = 1)
    {
        throw new NotSupportedException("InsertRow not supported on Derived Arrays");
    }

    public virtual void DeleteRows(int row, int count = 1)
    {
        throw new NotSupportedException("DeleteRow not supported on Derived Arrays");
    }

    public virtual void InsertColumns(int column, int count = 1)
    {
        throw new NotSupportedException("InsertCol not supported on Derived Arrays");
    }

    public virtual void DeleteColumns(int column, int count = 1)
    {
        throw new NotSupportedException("DeleteCol not supported on Derived Arrays");
    }

    public virtual bool UsesLazyEvaluation => true;

    public int AutoNumberColumn => 0;

    /// <summary>
    /// Derived arrays are their own standard view, so extension helpers that go through ValueArray
    /// work directly on this instance.
    /// </summary>
    public IValueArray ValueArray => this;

    public virtual void Apply(object arrayData)
    {
        throw new InvalidOperationException("Cannot apply data to derived array");
    }

    public override string ToString() => "#Array(" + GetType().Name + ")";

    #endregion IValueArrayBase

    #region CacheInfo

    public virtual object? CacheInfo => null;

    #endregion
}
