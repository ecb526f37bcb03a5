/*
 * Copies every table of a depreciation data object into a new DataSet, naming each DataTable after
 * its key. AcceptChanges is then called so that all rows start out in the Unchanged state.
 */
using System.Data;
using Sollavo.Runtime.Calculation.Values.Tables;

namespace Sollavo.Runtime.External.Depreciation
{
    public static class IDepreciationDataExtensions
    {
        public static DataSet ToDataSet( this IDepreciationData data, string name = "" )
        {
            var retVal = new DataSet( name );
            foreach ( var kvp in data.Tables )
            {
                retVal.Tables.Add( kvp.Value.ToDataTable( kvp.Key ) );
            }
            retVal.AcceptChanges();

            return retVal;
        }
    }
}
