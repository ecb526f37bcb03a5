/*
 * Base class whose exception helpers always throw. They store a user-facing text under the
 * FriendlyInfo key of Exception.Data. Two further public methods return null.
 */
using SOLLAVO.Core.BusinessObjects;
using System;
using System.Linq;

namespace SOLLAVO.Core.BR
{
    public class ServiceBase
    {
        protected void HandleException(Exception ex)
        {
            throw ex;
        }
        protected void NewException(string extraInfo)
        {
            var ex = new Exception(extraInfo);
            // With one argument, the same text serves as both the exception message and the
            // friendly info.
            ex.Data["FriendlyInfo"] = extraInfo;
            throw ex;
        }
        protected void NewException(string extraInfo, string friendlyInfo)
        {
            var ex = new Exception(extraInfo);
            // extraInfo becomes the message, while friendlyInfo goes only into Data.
            ex.Data["FriendlyInfo"] = friendlyInfo;
            throw ex;
        }
        protected void HandleException(Exception ex, string extraInfo)
        {
            // Replaces any FriendlyInfo value already on ex before rethrowing it.
            ex.Data["FriendlyInfo"] = extraInfo;
            throw ex;
        }
		/// <summary>
		/// prueba de función
		/// </summary>
		/// <param name="w">parameter description</param>
		/// <returns></returns>
		public string FunctionPrueba(string w)
		{
			
			return null;
		}

		public IQueryable<SOLLAVO.Core.Entities.ValueTextInfo> OtraPrueba()
		{

			return null;
		}

	}
}
