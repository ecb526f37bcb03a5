/*
 * GetPropertyKey decrypts a key string and reads one named value from it. The two flags are
 * constants: EnableObjectState is always true and EnablePropertyState is always false.
 */
using System;
using System.Web;
using SOLLAVO.Core.Globals;

namespace SOLLAVO.Core.Globals
{
	/// <summary>
	/// Summary description for Entities
	/// </summary>
	public class Entities
	{

        /// <summary>
        /// The decrypted key is read as ';'-separated name:value pairs, and the value of the first
        /// pair whose name matches exactly is returned, or an empty string if none does. Example:
        /// "Id:5;Name:abc" with propertyName "Name" gives "abc". A value containing ':' is cut at
        /// its first ':', and a matching segment without ':' throws IndexOutOfRangeException.
        /// </summary>
        public static string GetPropertyKey(string key, string propertyName)
        {
            // Spaces are turned back into '+' before decrypting, and a null key throws
            // NullReferenceException here.
            key = Security.DecryptString(key.Replace(" ", "+"));
            foreach (string i in key.Split(System.Char.Parse(";")))
            {
                string[] w = i.Split(Char.Parse(":"));
                if (w[0] == propertyName)
                {
                    return w[1];
                }
            }
            return string.Empty;
        }


        public static bool EnableObjectState
        {
            get
            {
                return true;
            }
        }

        public static bool EnablePropertyState
        {
            get
            {
                return false;
            }
        }

	}
}
