namespace Sollavo.Runtime.Calculation.Values.Arrays
{
	using System;
	using System.Collections.Generic;
	using System.Linq;

	using Sollavo.Core;
	using Sollavo.Core.Extensions;
	using Sollavo.Core.Matrix;
	using Sollavo.Core.Values;
	using Sollavo.Runtime.UniformIds;

	/// <summary>
	/// Class CalcValueArray.
	/// </summary>
	/// <remarks><para>This class is not used by the calc parser, instead a 
	/// <see cref="CellDataArray"/>, <see cref="DataTable"/>, or <see cref="DataArray"/> is used.
	/// These implement <see cref="IValueArray"/> and their cache is do improve performance. Not cached values such
	/// as this one brings no performance gain.</para>
	/// <para>This class is used in the ETL tests, for previewing joins and during build. </para></remarks>
	public sealed class CalcValueArray : IValueArray, IRowAssociations
	{
		/// <summary>
		/// Always spans from (1,1) to (NumRows, NumCols); it is set together with _values.
		/// </summary>
		private MatrixRange _range;
		/// <summary>
		/// Zero-based storage behind a one-based public API: position (r, c) lives at _values[r-1,
		/// c-1].
		/// </summary>
		private Variant[,] _values;
		/// <summary>
		/// Raised by SetItem, Clear and ClearRange; the constructors also bump it through Clear.
		/// </summary>
		private long _version;
		private IRowAssociations? _rowAssocSource;
		/// <summary>
		/// Holds one name per column, empty by default; InitializeArray appends to it, so it must
		/// run once per instance.
		/// </summary>
		private readonly List<string> _columnNames = new();

		/// <summary>
		/// Initializes a new instance of the <see cref="CalcValueArray"/> class.
		/// </summary>
		/// <param name="numRows">The number of rows.</param>
		/// <param name="numCols">The number of cols.</param>
		/// <param name="name">The name.</param>
		public CalcValueArray(int numRows, int numCols, string name = "")
		{
			InitializeArray(numRows, numCols);
			Name = name;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="CalcValueArray"/> class.
		/// </summary>
		/// <param name="range">The range.</param>
		public CalcValueArray(IMatrix<Variant> range)
		{
			InitializeArray(range.NumRows, range.NumCols);

			// Positions in the source are one-based and shifted down by one; the source is assumed
			// to start at (1,1).
			foreach (IItemWithMatrixPos<Variant> kvp in range.ItemsWithPosition())
			    _values[kvp.Position.Row - 1, kvp.Position.Column - 1] = kvp.Item;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="CalcValueArray"/> class.
		/// </summary>
		/// <param name="data">The data.</param>
		/// <param name="isColumn">if set to <c>true</c> the values are along a column.</param>
		public CalcValueArray(IList<Variant> data, bool isColumn)
		{
			if (isColumn)
			{
				InitializeArray(data.Count, 1);
				for (int i = 0; i < data.Count; i++)
				    _values[i, 0] = data[i];
			}
			else
			{
				InitializeArray(1, data.Count);
				for (int i = 0; i < data.Count; i++)
				    _values[0, i] = data[i];
			}
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="CalcValueArray"/> class.
		/// </summary>
		/// <param name="numRows">The number of rows.</param>
		/// <param name="numCols">The number of cols.</param>
		/// <param name="columnNames">The column names.</param>
		/// <param name="data">The data.</param>
		public CalcValueArray(int numRows, int numCols, IEnumerable<string> columnNames, IEnumerable<Variant> data, string name = "") : this(numRows, numCols, data, name)
		{
			// Names are padded with empty strings and cut to numCols, so 2 names for 4 columns
			// give [a, b, "", ""], and 5 names for 4 columns drop the last.
			_columnNames = columnNames.Concat(Enumerable.Repeat(String.Empty, numCols)).Take(numCols).ToList();
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="CalcValueArray"/> class.
		/// </summary>
		/// <param name="numRows">The number of rows.</param>
		/// <param name="numCols">The number of cols.</param>
		/// <param name="data">The data.</param>
		/// <param name="name">The name.</param>
		public CalcValueArray(int numRows, int numCols, IEnumerable<Variant> data, string name = "")
		{
			InitializeArray(numRows, numCols);

			// Data is filled in row-major order: with 3 columns, the 4th item lands at row 1,
			// column 0.
			int row = 0;
			int col = 0;
			// Fewer items than cells leave the rest empty; more items than cells index past the
			// last row and throw.
			foreach (Variant item in data)
			{
				_values[row, col] = item;
				if (++col == numCols)
				{
					row++;
					col = 0;
				}
			}
			Name = name;
		}

		/// <summary>
		/// Gets or sets this array's indirect reference, if present.
		/// </summary>
		/// <exception cref="NotSupportedException">IndirectReference cannot be set on a CalcValueArray</exception>
		public IValueArrayIndirectReference IndirectReference
		{
			// This array never has an indirect reference; both reading and writing it throw.
			get => throw new NotSupportedException();
			set => throw new NotSupportedException();
		}
		
		/// <summary>
		/// Sets the row association source.
		/// </summary>
		/// <param name="rowAssociations">The row associations.</param>
		public void SetRowAssociationSource(IRowAssociations rowAssociations)
		{
			_rowAssocSource = rowAssociations;
		}
		
		#region IRowAssociations methods
		int IRowAssociations.NumRows => NumRows;

		/// <summary>
		/// Gets the association of the specified row with this array.
		/// </summary>
		/// <param name="rowNum">The row number.</param>
		/// <returns>RowAssociation.</returns>
		RowAssociation IRowAssociations.AssociatedRow(int rowNum) => new RowAssociation(Name, rowNum, this);
		
		#endregion

		/// <summary>
		/// Gets the version.
		/// </summary>
		/// <value>The version.</value>
		public long Version
		{
			get { return _version; }
		}

		/// <summary>
		/// Verifies the item at the specified position is 'correct'
		/// </summary>
		/// <param name="pos">Position of item</param>
		/// <param name="isZeroSignificant">A value indicating whether zero is significant</param>
		/// <returns><c>true</c> if item is valid, otherwise <c>false</c></returns>
		public bool Verify(MatrixPos pos, bool isZeroSignificant)
		{
			return GetItem(pos).Verify(isZeroSignificant);
		}

		/// <summary>
		/// Compares the two arrays for equality.
		/// </summary>
		/// <param name="other">Other array to compare.</param>
		/// <returns><c>true</c> if the two arrays contain identical content, otherwise <c>false</c></returns>
		public bool ArrayEquals(IValueArray other)
		{
			if (ReferenceEquals(this, other))
				return true;

			var other2 = other as CalcValueArray;
			if (other2 == null)
				return false;

			// Compared by reference; both are always null for this class.
			if (ContainerUniformId != other2.ContainerUniformId)
				return false;
			// The shape, range and column names must match before any values are compared.
			if (_values.GetLength(0) != other2._values.GetLength(0))
				return false;
			if (_values.GetLength(1) != other2._values.GetLength(1))
				return false;
			if (Range != other2.Range)
				return false;
			if (!ColumnNames.SequenceEqual(other2.ColumnNames))
				return false;

			for (int row = 0; row < _values.GetLength(0); row++)
			{
				for (int col = 0; col < _values.GetLength(1); col++)
				{
					Variant v1 = _values[row, col];
					Variant v2 = other2._values[row, col];
					// Can't use Variant==Variant here because we need a bool.
					if (!v1.Equals(v2))
						return false;
				}
			}
			return true;
		}
		
		/// <summary>
		/// Gets a value indicating whether the array uses array references, indicating different graph processing.
		/// </summary>
		/// <value><c>true</c> if [uses array refs]; otherwise, <c>false</c>.</value>
		public bool UsesArrayRefs
		{
			get
			{
				// Scans every cell on each read, so its cost grows with the array size.
				foreach (Variant value in _values)
				{
					if (value is IValueArrayRef)
						return true;
				}
				return false;
			}
		}

		/// <summary>
		/// Gets the row id of the specified sequential row.
		/// </summary>
		/// <param name="row">The one-based row.</param>
		/// <returns>Variant.</returns>
		public Variant GetRowId(int row) => Variant.Create(Guid.Empty);

		/// <summary>
		/// Gets the number of rows in the matrix.
		/// </summary>
		/// <value>The number of rows in the matrix.</value>
		public int NumRows => _values.GetUpperBound(0) + 1;

		/// <summary>
		/// Gets the number of columns in the matrix.
		/// </summary>
		/// <value>The number of columns in the matrix.</value>
		public int NumCols => _values.GetUpperBound(1) + 1;

		/// <summary>
		/// Gets the name of the array.
		/// </summary>
		/// <value>The name of the array.</value>
		public string Name { get; private set; }

		/// <summary>
		/// Sets the name of the column at the specified index
		/// </summary>
		/// <param name="column">The column number.</param>
		/// <param name="name">The column name.</param>
		public void SetColumnName(int column, string name)
		{
			// Column is one-based; 0 or a value past NumCols throws.
			_columnNames[column - 1] = name;
		}

		/// <summary>
		/// Gets the names of the columns in the matrix.
		/// </summary>
		/// <value>The names of the columns in the matrix.</value>
		public IList<string> ColumnNames
		{
			get
			{
				// The names are read-only through this view, but the view still tracks later
				// SetColumnName calls.
				return _columnNames.AsReadOnly();
			}
		}

		/// <summary>
		/// Find the index of the column with the specified column name, or returns zero if the column does not exist.
		/// </summary>
		/// <param name="name">The name.</param>
		/// <returns>System.Int32.</returns>
		public int FindColumn(string name)
		{
			// Ignores case and returns a one-based index, so a missing name gives 0 (IndexOf -1
			// plus 1).
			return _columnNames.IndexOf(name, StringComparison.OrdinalIgnoreCase) + 1;
		}

		/// <summary>
		/// Changes the item at the specified position
		/// </summary>
		/// <param name="pos">Position of the item</param>
		/// <param name="item">New item</param>
		public void SetItem(MatrixPos pos, Variant item)
		{
			_values[pos.Row - 1, pos.Column - 1] = item;
			_version++;
		}

		/// <summary>
		/// Gets the range containing all items.
		/// </summary>
		/// <value>Range containing all items.</value>
		public MatrixRange Range { get { return _range; } }

		/// <summary>
		/// Gets items in a specified range
		/// </summary>
		/// <param name="range">Range of items</param>
		/// <returns>Matrix range</returns>
		public IEnumerable<Variant> ItemsInRange(MatrixRange range)
		{
			// The range is one-based and inclusive at both ends, and it is not clipped to the
			// array.
			int rmin = range.Row1 - 1;
			int rmax = range.Row2 - 1;
			int cmin = range.Column1 - 1;
			int cmax = range.Column2 - 1;

			for (int row = rmin; row <= rmax; row++)
			{
				for (int col = cmin; col <= cmax; col++)
				{
					yield return _values[row, col];
				}
			}
		}

		public IEnumerable<IItemWithMatrixPos<Variant>> ItemsWithPosition(MissingItemHandling missingItemHandling)
		{
			// The missingItemHandling argument is ignored, because every cell always holds a
			// value.
			return _range.Cells.Select(pos => ItemWithMatrixPos.Create(pos, _values[pos.Row - 1, pos.Column - 1]));
		}

		public IEnumerable<IItemWithMatrixPos<Variant>> ItemsInRangeWithPosition(MatrixRange range,
			MissingItemHandling missingItemHandling)
		{
			return range.Cells.Select(pos => ItemWithMatrixPos.Create(pos, _values[pos.Row - 1, pos.Column - 1]));
		}

		/// <summary>
		/// Clears all items in the matrix
		/// </summary>
		public void Clear()
		{
			// Bounds come from _range, so this is only correct while _range and _values are kept
			// in step.
			for (int row = 0; row < _range.NumRows; row++)
				for (int col = 0; col < _range.NumCols; col++) _values[row, col] = Variant.Empty;
			_version++;
		}

		/// <summary>
		/// Clears items in a specified range
		/// </summary>
		/// <param name="range">Range of items</param>
		public void ClearRange(MatrixRange range)
		{
			foreach (var pos in range.Cells)
				_values[pos.Row - 1, pos.Column - 1] = Variant.Empty;
			_version++;
		}

		/// <summary>
		/// Gets an item at a specified position
		/// </summary>
		/// <param name="pos">Matrix position of item</param>
		/// <returns>Item</returns>
		public Variant GetItem(MatrixPos pos)
		{
			return _values[pos.Row - 1, pos.Column - 1];
		}

		/// <summary>
		/// Gets an existing item at a specified position, or creates a new item if there is none present
		/// </summary>
		/// <param name="pos">Matrix position of item</param>
		/// <param name="created">Indicates whether a new item was created</param>
		/// <returns>Item</returns>
		public Variant GetOrCreateItem(MatrixPos pos, out bool created)
		{
			// Never creates an item; cells always exist, so created is always false.
			created = false;
			return _values[pos.Row - 1, pos.Column - 1];
		}

		/// <summary>
		/// Gets an enumerable list of all items, in row-major order
		/// </summary>
		/// <value>Items</value>
		public IEnumerable<Variant> Items
		{
			get
			{
				for (int row = 0; row < NumRows; row++)
				for (int col = 0; col < NumCols; col++)
					yield return _values[row, col];
			}
		}

		/// <summary>
		/// Gets a value indicating whether this instance is a primary data array
		/// </summary>
		/// <value><c>true</c> if this instance is a primary data array; otherwise, <c>false</c>.</value>
		public bool IsPrimaryDataArray
		{
			get
			{
				return false;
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
				return false;
			}
		}

		/// <summary>
		/// Initializes the array with specified column and row count
		/// </summary>
		/// <param name="numRows">The number of rows.</param>
		/// <param name="columnNames">Column names</param>
		/// <exception cref="InvalidOperationException">Cannot re-initialize an array.</exception>
		public void Initialize(int numRows, IList<string> columnNames)
		{
			// Allowed only on an empty 0x0 array, because InitializeArray appends column names
			// rather than replacing them.
			if (NumRows != 0 || NumCols != 0)
				throw new InvalidOperationException("Cannot re-initialize an array");
			InitializeArray(numRows, columnNames.Count);
			// Overwrites the empty names just appended, using zero-based indices.
			foreach (KeyValuePair<int, string> kvp in columnNames.WithIndex())
				_columnNames[kvp.Key] = kvp.Value;
		}

		/// <summary>
		/// Inserts a number of rows into the array
		/// </summary>
		/// <param name="row">Row index</param>
		/// <param name="count">Number of rows</param>
		public void InsertRows(int row, int count = 1)
		{
			// The size is fixed once it is set, so rows and columns cannot be added or removed.
			throw new NotSupportedException();
		}

		/// <summary>
		/// Deletes a number of rows from the array
		/// </summary>
		/// <param name="row">Row index</param>
		/// <param name="count">Number of rows</param>
		public void DeleteRows(int row, int count = 1)
		{
			throw new NotSupportedException();
		}

		/// <summary>
		/// Inserts a number of columns into the array
		/// </summary>
		/// <param name="column">Column index</param>
		/// <param name="count">Number of columns</param>
		public void InsertColumns(int column, int count = 1)
		{
			throw new NotSupportedException();
		}

		/// <summary>
		/// Deletes a number of columns from the array
		/// </summary>
		/// <param name="column">Column index</param>
		/// <param name="count">Number of columns</param>
		public void DeleteColumns(int column, int count = 1)
		{
			throw new NotSupportedException();
		}

		public bool UsesLazyEvaluation
		{
			get { return false; }
		}

		/// <summary>
		/// No autonumber due to missing container context
		/// </summary>
		public int AutoNumberColumn => 0;

		/// <summary>
		/// Same
		/// </summary>
		public bool HasAutoNumberColumn => false;

		/// <summary>
		/// Container ID is not supported due to missing container context
		/// </summary>
		public IUniformId? ContainerUniformId => null;

		/// <summary>
		/// Gets the value array.
		/// </summary>
		/// <value>The value array.</value>
		public IValueArray ValueArray
		{
			get
			{
				return this;
			}
		}

		/// <summary>
		/// Gets the uniform id hash container.
		/// </summary>
		/// <value>The uniform id hash container.</value>
		/// <exception cref="System.InvalidOperationException">The container ID of this object does not support uniform Ids.</exception>
		public IRowAssociations RowAssociations
		{
			// Uses the source given to SetRowAssociationSource if there is one, otherwise this
			// array.
			get { return _rowAssocSource ?? this; }
		}

		private void InitializeArray(int numRows, int numCols)
		{
			// The values are emptied and then the empty column names are appended; calling this a
			// second time would double the name list.
			_range = new MatrixRange(1, 1, numRows, numCols);
			_values = new Variant[numRows, numCols];
			Clear();
			_columnNames.AddRange(Enumerable.Repeat(string.Empty, numCols));
		}

		public override string ToString()
		{
			// The content is not printed; every instance shows the same text.
			return "#Array";
		}

		/// <summary>
		/// Gets the cache info.
		/// </summary>
		/// <value>The cache info.</value>
		public object CacheInfo => _values;
	}
}
