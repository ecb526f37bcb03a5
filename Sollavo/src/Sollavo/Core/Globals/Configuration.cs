/*
 * Exposes one fixed setting: UseUniqueKey always returns true and cannot be changed at run time.
 */
using SOLLAVO.Core.Security.BusinessObjects;

namespace SOLLAVO.Core.Globals
{
    /// <summary>
    /// Summary description for Configuration
    /// </summary>
    public class Configuration
    {
        public static bool UseUniqueKey
        {
            get
            {
                return true;
            }
        }
    }
}
