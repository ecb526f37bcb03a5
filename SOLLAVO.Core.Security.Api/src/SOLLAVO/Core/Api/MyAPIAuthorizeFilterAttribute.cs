using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Filters;
using SOLLAVO.Core.Entities;

namespace SOLLAVO.Core.Api
{
    /// <summary>
    /// Lets an explicit API action run only for a signed-in user: the current context
    /// (SOLLAVO.Core.My.Context.CurrentContext) must hold a user. Otherwise the answer is 401 with
    /// the standard response body.
    /// </summary>
    public class MyAPIAuthorizeFilterAttribute : ActionFilterAttribute, IAuthorizationFilter
    {
        public void OnAuthorization(AuthorizationFilterContext context)
        {
            var current = SOLLAVO.Core.My.Context.CurrentContext;
            if (current == null || current.User == null)
            {
                context.Result = new JsonResult(new ApiWrapperResponse() { status = "error", reason = "unauthorized", message = "A signed-in user is required." })
                {
                    StatusCode = 401
                };
            }
        }
    }
}
