using System.Collections.Generic;
using Sollavo.Runtime.Calculation.Values;
using Sollavo.Core;
using Sollavo.Runtime.Calculation;
using Sollavo.Runtime.Calculation.Values.Arrays;
using Sollavo.Core.Values;
using Sollavo.Runtime.Calculation.Values.Tables;

namespace Sollavo.Runtime.External.Depreciation
{
	/// <summary>
	/// Settings and named tables an IDepreciationEngine reads after Initialize.
	/// </summary>
	public interface IDepreciationData
	{
        /// <summary>
        /// Read-only here; the other switches below can be changed by callers between updates.
        /// </summary>
        bool UseTableCalculations
        {
            get;
        }
        bool CalculateIncludingPriorYears
        {
            get;
            set;
        }
        bool CalculatePriorSection179
        {
            get;
            set;
        }
        bool CalculatePriorBonus
        {
            get;
            set;
        }
        

        /// <summary>
        /// Return the table
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        ITable GetTable(string name);

        /// <summary>
        /// Create a table and return it.
        /// </summary>
        /// <param name="name"></param>
        /// <param name="colNames"></param>
        /// <returns></returns>
        ITable CreateTable(string name, int initialRows = 0, params string[] colNames);

        /// <summary>
        /// Tables that are attached to this DepreciationData object
        /// </summary>
        IEnumerable<KeyValuePair<string, ITable>> Tables { get; }
	}

	public interface IDepreciationEngine
	{
        /// <summary>
        /// Must be called before BeginUpdate so the engine has data to work on.
        /// </summary>
        void Initialize(IDepreciationData data);
        /// <summary>
        /// Pair every BeginUpdate with EndUpdate, including when the operation fails, or the engine
        /// stays mid-update.
        /// </summary>
        void BeginUpdate(string operationName);
        void EndUpdate();
        
	}

    /// <summary>
    /// Loads data that does not change per calculation; callers decide when this runs.
    /// </summary>
    public interface IStaticDataLoader
    {
        void LoadStaticData();
    }
}
