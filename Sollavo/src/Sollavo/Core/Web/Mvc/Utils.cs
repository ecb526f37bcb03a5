/*
 * Exposes two overloads of GetRouteDataOrQueryParam, one taking an IActionContextAccessor and one
 * a ControllerContext. Each passes its arguments unchanged to the same-named method of Web.Utils
 * and returns its result.
 */
using System.Web;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc.Infrastructure;
using Microsoft.AspNetCore.Mvc.Routing;

namespace SOLLAVO.Core.Web.Mvc
{    
    public class Utils
    {

        public static string GetRouteDataOrQueryParam(IActionContextAccessor requestContext, string param)
        {
            return Web.Utils.GetRouteDataOrQueryParam(requestContext, param);
        }
        public static string GetRouteDataOrQueryParam(ControllerContext controllerContext, string param)
        {
            return Web.Utils.GetRouteDataOrQueryParam(controllerContext, param);
        }
    }
}
