using System;
using System.Runtime.InteropServices;
using Sollavo.Taxes.ElectronicFiling.Proxy;

namespace Sollavo.Taxes.ElectronicFiling
{
    /// <summary>
    /// This is a utility used by services that interact with the efile WSDLs. It is responsible for determining the 
    /// correct government code type for a given entity.
    /// </summary>
    [ClassInterface(ClassInterfaceType.AutoDual)]
    [Guid("F0C9A399-DF1C-4DFA-82C9-54D1F2C3D34B")]
    [ComVisible(true)]
    public class GovernmentCodeTypeParser
    {
        /// <summary>
        /// Parse the giovernment code type.
        /// </summary>
        /// <param name="stateAbbreviation"></param>
        /// <param name="cityState"></param>
        /// <returns></returns>
        public GovernmentCodeType ParseGovernmentCodeType(string stateAbbreviation, string cityState)
        {
            // Empty strings are rejected as well as null, but both cases throw
            // ArgumentNullException.
            if (string.IsNullOrEmpty(stateAbbreviation))
            {
                throw new ArgumentNullException("stateAbbreviation");
            }
            if (string.IsNullOrEmpty(cityState))
            {
                throw new ArgumentNullException("cityState");
            }

            GovernmentCodeType type;

            // The enum member name is the state plus the city/state part joined together; the
            // parse below ignores case.
            var govCode = stateAbbreviation + cityState;

            try
            {
                type = (GovernmentCodeType)Enum.Parse(typeof(GovernmentCodeType), govCode, true);
            }
            catch
            {
                // Any parse failure, including an unknown code, is rethrown as a plain Exception,
                // and the original exception is lost.
                throw new Exception(string.Format("Error parsing state {0} , {1}", stateAbbreviation, cityState));
            }

            return type;
        }
    }
}
