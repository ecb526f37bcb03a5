/*
 * Keeps named depreciation tables as CachedExternArray entries in an item provider, plus flags
 * that steer the calculation. GetTable only looks up an entry. CreateTable fetches the entry and
 * attaches an empty array only if none is there yet. Tables enumerates every entry as a name/table
 * pair.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Sollavo.Core;
using Sollavo.Core.Collections;
using Sollavo.Core.Diagnostics;
using Sollavo.Runtime.Calculation.Values.Arrays;
using Sollavo.Runtime.Calculation.Values.Tables;
using Sollavo.Runtime.Diagnostics;

namespace Sollavo.Runtime.External.Depreciation
{
    [System.Diagnostics.DebuggerTypeProxy(typeof (DebugProxyForIDepreciationData))]
    public class DepreciationData : IDepreciationData
    {
        #region Constructor

        public DepreciationData()
        {}

        #endregion

        #region Protected Data

        /// <summary>
        /// CreateCachedArray is the factory the provider uses for new entries, and a new entry has
        /// no array until CreateTable sets one.
        /// </summary>
        protected readonly IItemProvider<string, CachedExternArray> TablesProvider = new DictionaryItemProvider<string, CachedExternArray>(CreateCachedArray);

        #endregion

        #region IDepreciationData Members

        public bool UseTableCalculations { get; protected set; }
        public bool CalculateIncludingPriorYears { get; set; }
        public bool CalculatePriorSection179 { get; set; }
        public bool CalculatePriorBonus { get; set; }

        public ITable GetTable( string name )
        {
            var cachedArray = TablesProvider.GetItem( name );
            return cachedArray != null ? cachedArray.Table : null;
        }

        public ITable CreateTable( string name, int initialRows = 0, params string[] colNames )
        {
            var cachedArray = TablesProvider.GetItem( name, true );
            // An existing array wins: a repeated call with the same name returns the first table
            // and ignores the new row and column arguments.
            if ( cachedArray.Array != null )
                return cachedArray.Table;

            // Only the number of column names is used, not the names themselves. With no names the
            // array gets zero columns; for example, CreateTable("x", 5) builds 5 rows by 0
            // columns.
            var numColumns = colNames != null ? colNames.Length : 0;

            var arrayBase = new DataArrayBase( initialRows, numColumns );
            cachedArray.SetArray( new CellDataArrayBase( arrayBase ) );

            return cachedArray.Table;
        }

        public IEnumerable<KeyValuePair<string, ITable>> Tables
        {
            get
            {
                return TablesProvider.Items.Select(cea => KeyValuePair.Create(cea.Id, cea.Table));
            }
        }

        #endregion

        #region Private Implementation

        private static CachedExternArray CreateCachedArray( string name )
        {
            return new CachedExternArray(name);
        }

        #endregion
    }
}
