using System.Data;
using Sollavo.Runtime.External.Depreciation;

namespace Sollavo.Runtime.Diagnostics
{
    /// <summary>
    /// Used to show a dataset in the debugger tooltip
    /// </summary>
    public class DebugProxyForIDepreciationData
    {
        readonly IDepreciationData _data;


        /// <summary>
        /// The constructor takes the concrete DepreciationData but keeps it through the interface.
        /// </summary>
        public DebugProxyForIDepreciationData(DepreciationData data)
        {
            _data = data;
        }


        /// <summary>
        /// Returns this Depreciation Data as DataSet
        /// </summary>
        public DataSet DataAsDataSet { get { return _data.ToDataSet(_data.GetType().Name); } }

    }
}
