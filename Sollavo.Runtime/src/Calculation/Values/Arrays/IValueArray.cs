/*
 * Named arrays of values with labelled columns. IValueArrayBase carries the shape, column names,
 * auto-number column, container id, row associations and structural edits. IValueArray adds
 * settable Variant items, setup from a row count and column names, a version number, comparison
 * with another array and row ids.
 */
using System;
using System.Collections.Generic;

using Sollavo.Core.Matrix;
using Sollavo.Core.Values;
using Sollavo.Runtime.Calculation.FunctionSupport;
using Sollavo.Core.Metadata;

namespace Sollavo.Runtime.Calculation.Values.Arrays
{
    public interface IValueArrayBase : IHasRange, IHasRowsAndColumns, ICacheInfo
    {
        string Name { get; }
        IList<string> ColumnNames { get; }

        bool IsPrimaryDataArray { get; }
        bool IsCellDataArray { get; }
        int AutoNumberColumn { get; }
        bool HasAutoNumberColumn { get; }

        Sollavo.Runtime.UniformIds.IUniformId ContainerUniformId { get; }

        IRowAssociations RowAssociations { get; }

        IValueArray ValueArray { get; }

        int FindColumn( string name );

        void SetColumnName( int column, string name );

        /// <summary>
        /// Inserts or deletes count rows starting at row; count defaults to 1, and the column
        /// methods work the same way.
        /// </summary>
        void InsertRows( int row, int count = 1 );
        void DeleteRows( int row, int count = 1 );

        void InsertColumns( int column, int count = 1 );
        void DeleteColumns( int column, int count = 1 );

        bool UsesLazyEvaluation { get; }
    }

    public interface IValueArray : IValueArrayBase, IMatrixWithSetItem<Variant>
    {
        void Initialize( int numRows, IList<string> columnNames );

        long Version { get; }

        bool Verify( MatrixPos pos, bool isZeroSignificant );

        bool ArrayEquals( IValueArray other );

        bool UsesArrayRefs { get; }

        Variant GetRowId( int row );
    }
}
