/*
 * Routes both layout hooks of this API controller base, the protected LayoutSettings and the
 * override of the base's virtual hook, into one private handler, so layout handling for a model
 * type T has a single place to change. Each of the three methods is kept out of the API
 * description through ApiExplorerSettings with IgnoreApi.
 */
using SOLLAVO.Core.Api.Models;

namespace SOLLAVO.Core.Security.Api
{
    public class ControllerBase<T> : SOLLAVO.Core.Api.Controllers.ControllerBase<T> where T : class
    {
        [Microsoft.AspNetCore.Mvc.ApiExplorerSettings(IgnoreApi = true)]
        protected void LayoutSettings(object sender, SOLLAVO.Core.Api.MyEventArgs<Core.Api.Models.UIModel<T>> e)
        {
            OnLayoutSettings(sender, e);
        }

        [Microsoft.AspNetCore.Mvc.ApiExplorerSettings(IgnoreApi = true)]
        protected override void OnVirtualLayoutSettings(object sender, SOLLAVO.Core.Api.MyEventArgs<Core.Api.Models.UIModel<T>> e)
        {
            OnLayoutSettings(sender, e);
        }

        [Microsoft.AspNetCore.Mvc.ApiExplorerSettings(IgnoreApi = true)]
        private void OnLayoutSettings(object sender, SOLLAVO.Core.Api.MyEventArgs<Core.Api.Models.UIModel<T>> e)
        {
        }

    }

}
