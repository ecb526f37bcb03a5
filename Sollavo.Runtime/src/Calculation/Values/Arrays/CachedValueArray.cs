namespace Sollavo.Runtime.Calculation.Values.Arrays
{
	using System;
	using System.Collections.Generic;

	using Sollavo.Core;
	using Sollavo.Core.Matrix;
	using Sollavo.Core.Values;
	using Sollavo.Runtime.UniformIds;

	/// <summary>
	/// Class CachedValueArray is a wrapping cache that allows for caching data
	/// in another <see cref="IValueArray"/> value.
	/// </summary>
	public class CachedValueArray : CachedMatrix<Variant>, IValueArray, IHasCache
	{
		/// <summary>
		/// The wrapped array; all structure, names and row ids are read from it, and every write
		/// goes to it before the cache is updated.
		/// </summary>
		private readonly IValueArray _inner;
		/// <summary>
		/// Counts writes made through this wrapper only; writes made directly to the inner array do
		/// not change it.
		/// </summary>
		private long _version;

		private CachedValueArray(IValueArray inner) : base(inner)
		{
			_inner = inner;
		}

		/// <summary>
		/// Gets the version.
		/// </summary>
		public long Version
		{
			get
			{
				return _version;
			}
		}

		/// <summary>
		/// Verifies that the item is correct
		/// </summary>
		/// <param name="pos">Position of the item</param>
		/// <param name="isZeroSignificant">Indicates if zero is significant</param>
		/// <returns>A <see cref="bool"/></returns>
		public bool Verify(MatrixPos pos, bool isZeroSignificant)
		{
			// A cached verify result wins; only on a cache miss is the inner array asked.
			return GetCachedVerifyResult(pos, isZeroSignificant) ?? _inner.Verify(pos, isZeroSignificant);
		}

		/// <summary>
		/// Gets the name of the value array.
		/// </summary>
		/// <value>The name.</value>
		public string Name
		{
			get
			{
				return _inner.Name;
			}
		}

		/// <summary>
		/// Gets the column names.
		/// </summary>
		/// <value>The column names.</value>
		public IList<string> ColumnNames
		{
			get
			{
				return _inner.ColumnNames;
			}
		}

		/// <summary>
		/// Finds the column of a specified name
		/// </summary>
		/// <param name="name">Column name</param>
		/// <returns>System.Int32.</returns>
		public int FindColumn(string name)
		{
			return _inner.FindColumn(name);
		}

		/// <summary>
		/// Gets a value indicating whether this instance is a primary 
		/// i.e. not derived from another data source.
		/// </summary>
		/// <value><c>true</c> if this instance is a primary data array; otherwise, <c>false</c>.</value>
		public bool IsPrimaryDataArray
		{
			get
			{
				return _inner.IsPrimaryDataArray;
			}
		}

		/// <summary>
		/// Gets a value indicating whether this instance is a cell data array
		/// </summary>
		/// <value><c>true</c> if this instance is a cell data array; otherwise, <c>false</c>.</value>
		public bool IsCellDataArray
		{
			get
			{
				// Always false, even when the wrapped array is a cell data array, so callers do
				// not treat the wrapper as one.
				return false;
			}
		}

		/// <summary>
		/// Gets the index of the auto number column, or 0 if there is none.
		/// </summary>
		/// <value>The index of the auto number column, or 0 if there is none.</value>
		public int AutoNumberColumn
		{
			get
			{
				return _inner.AutoNumberColumn;
			}
		}

		/// <summary>
		/// Gets the has auto number column.
		/// </summary>
		/// <value>The has auto number column.</value>
		public bool HasAutoNumberColumn
		{
			get
			{
				return _inner.HasAutoNumberColumn;
			}
		}

		/// <summary>
		/// Sets the name of a specified column
		/// </summary>
		/// <param name="column">Column index</param>
		/// <param name="name">Column name</param>
		public void SetColumnName(int column, string name)
		{
			// The version is bumped before the inner write, so it has already moved on even if
			// that write throws.
			_version++;
			_inner.SetColumnName(column, name);
		}

		/// <summary>
		/// Inserts a number of rows into the array
		/// </summary>
		/// <param name="row">Row index</param>
		/// <param name="count">Number of rows</param>
		public void InsertRows(int row, int count)
		{
			_version++;
			_inner.InsertRows(row, count);
			// The cache is shifted only after the inner array has accepted the insert, keeping
			// cached rows aligned with inner rows.
			InsertCacheRows(row, count);
		}

		/// <summary>
		/// Deletes a number of rows from the array
		/// </summary>
		/// <param name="row">Row index</param>
		/// <param name="count">Number of rows</param>
		public void DeleteRows(int row, int count)
		{
			_version++;
			_inner.DeleteRows(row, count);
			// The cache rows are dropped after the inner delete, so a failing delete leaves the
			// cache untouched.
			DeleteCacheRows(row, count);
		}

		/// <summary>
		/// Inserts a number of columns into the array
		/// </summary>
		/// <param name="column">Column index</param>
		/// <param name="count">Number of columns</param>
		public void InsertColumns(int column, int count)
		{
			// Column changes are refused because the cache only tracks row inserts and deletes.
			throw new NotSupportedException();
		}

		/// <summary>
		/// Deletes a number of columns from the array
		/// </summary>
		/// <param name="column">Column index</param>
		/// <param name="count">Number of columns</param>
		public void DeleteColumns(int column, int count)
		{
			throw new NotSupportedException();
		}

		/// <summary>
		/// Gets a value indicating whether this instance uses lazy evaluation.
		/// </summary>
		/// <value><c>true</c> if this instance uses lazy evaluation; otherwise, <c>false</c>.</value>
		public bool UsesLazyEvaluation
		{
			get
			{
				return _inner.UsesLazyEvaluation;
			}
		}
		
		/// <summary>
		/// Gets the uniform id of container, or <c>null</c> if the container does not exist currently.
		/// </summary>
		/// <value>The container uniform id.</value>
		/// <remarks>The container uniform id is derived from the ObjectId (e.g, function context), which is not guaranteed
		///  to not be null, e.g., when a new child template is being generated to resolve a new data source or a 'for each' 
		///  block and a reference is used within a header or footer region of the block template. </remarks>
		/// <exception cref="InvalidOperationException">The container ID of this object does not support uniform Ids.</exception>
		public IUniformId ContainerUniformId
		{
			get
			{
				return _inner.ContainerUniformId;
			}
		}

		/// <summary>
		/// Gets the uniform id hash container.
		/// </summary>
		/// <value>The uniform id hash container.</value>
		/// <exception cref="System.InvalidOperationException">The container ID of this object does not support uniform Ids.</exception>
		public IRowAssociations RowAssociations
		{
			get
			{
				return _inner.RowAssociations;
			}
		}

		#region IValueArray members

		/// <summary>
		/// Gets the value array.
		/// </summary>
		/// <value>The value array.</value>
		public IValueArray ValueArray
		{
			get
			{
				// Returns the wrapper itself, not the inner array, so callers keep reading through
				// the cache.
				return this;
			}
		}

		/// <summary>
		/// Initializes the array with specified column and row count
		/// </summary>
		/// <param name="numRows">Number of rows</param>
		/// <param name="columnNames">Column names</param>
		public void Initialize(int numRows, IList<string> columnNames)
		{
			// A wrapper cannot be reshaped; the inner array must be initialized before it is
			// wrapped.
			throw new NotSupportedException();
		}

		#endregion

		#region IMatrixWithSetItem<Variant> Members

		/// <summary>
		/// Sets an item in the array
		/// </summary>
		/// <param name="position">Matrix position of item</param>
		/// <param name="item">Item to set</param>
		public void SetItem(MatrixPos position, Variant item)
		{
			_version++;
			_inner.SetItem(position, item);
			// The new item is written into the cache as well, so the next read does not return the
			// stale cached value.
			UpdateItemInCache(position, item);
		}

		#endregion

		/// <summary>
		/// Creates the cached variant of the array, or returns the input unchanged if it is non-cachable
		/// </summary>
		/// <param name="arrayToWrapInCache">The array to wrap in cache.</param>
		/// <returns>IValueArray.</returns>
		public static IValueArray Create(IValueArray arrayToWrapInCache)
		{
			// Don't cache these.
			if (arrayToWrapInCache is ICacheIgnored)
			{
				// Arrays marked as cache-ignored are returned unwrapped.
				return arrayToWrapInCache;
			}

			// Avoid double caching
			if (arrayToWrapInCache.CacheInfo is CachedValueArray && arrayToWrapInCache is CellDataArray)
			{
				// A cell data array whose cache info is already a CachedValueArray is returned as
				// is, so it is not wrapped twice.
				return arrayToWrapInCache;
			}

			return new CachedValueArray(arrayToWrapInCache);
		}

		/// <summary>
		/// Determines whether two value arrays are equal
		/// </summary>
		/// <param name="other">Other value array</param>
		/// <returns>A <see cref="bool"/></returns>
		public bool ArrayEquals(IValueArray other)
		{
			// Only another wrapper can be equal; a bare array with the same content compares as
			// unequal.
			if (!(other is CachedValueArray otherCached))
				return false;
			// Equality is decided by the inner arrays, so two wrappers around equal arrays are
			// equal whatever their cache state.
			return _inner.ArrayEquals(otherCached._inner);
		}
		
		/// <summary>
		/// Gets a value indicating whether the array uses array references, indicating different graph processing.
		/// </summary>
		/// <value><c>true</c> if [uses array refs]; otherwise, <c>false</c>.</value>
		public bool UsesArrayRefs => _inner.UsesArrayRefs;
		
		/// <summary>
		/// Gets the row id of the specified sequential row.
		/// </summary>
		/// <param name="row">The one-based row.</param>
		/// <returns>Variant.</returns>
		public Variant GetRowId(int row) => _inner.GetRowId(row);

		/// <summary>
		/// Explicit implementation so that resetting through IHasCache reaches the base matrix
		/// cache.
		/// </summary>
		void IHasCache.ResetCache()
		{
			base.ResetCache();
		}
	}
}
