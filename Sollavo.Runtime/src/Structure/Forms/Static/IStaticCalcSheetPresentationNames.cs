using System.Collections.Generic;
namespace Sollavo.Runtime.Structure.Forms.Static
{
	/// <summary>
	/// Low level interface for sheet presentation collection object
	/// </summary>
	public interface IStaticCalcSheetPresentationNames
    {
		#region Methods
        /// <summary>
        /// Number of names added so far.
        /// </summary>
        int Count { get; }
        void Add(string name);
        IEnumerable<string> Names { get; }
        #endregion Methods
    }
}
