using SOLLAVO.Core.Security.BR;
using SOLLAVO.Core.Security.BusinessObjects;
using System;
using System.Linq;
using System.Text;

namespace SOLLAVO.Core.MultiCompany
{
    /// <summary>
    /// Funciones de utilidad para multicompany.
    /// </summary>
    public class Utils
    {
        /// <summary>
        /// Returns the url of the primary logo for the current company.
        /// </summary>
        /// <param name="guidCompany"></param>
        /// <returns></returns>
        public static string GetPrimaryLogoUrl(Guid guidCompany)
        {
            // FirstOrDefault yields null when no company has this Guid, and that null is passed on
            // to the secCompany overload.
            return GetPrimaryLogoUrl(secCompaniesBR.Instance.GetBy(p => p.GuidCompany == guidCompany).FirstOrDefault());
        }

        /// <summary>
        /// Returns the url of the primary logo for the current company.
        /// </summary>
        /// <param name="guidCompany"></param>
        /// <returns></returns>
        public static string GetPrimaryLogoUrl(string guidCompany)
        {
            // new Guid throws FormatException for text that is not a valid Guid, and
            // ArgumentNullException for null.
            return GetPrimaryLogoUrl(new Guid(guidCompany));
        }

        /// <summary>
        /// Returns the url of the primary logo for the current company.
        /// </summary>
        /// <param name="company"></param>
        /// <returns></returns>
        public static string GetPrimaryLogoUrl(secCompany company)
        {
            System.Text.StringBuilder stb = new StringBuilder();
            return stb.ToString();
        }
    }
}
