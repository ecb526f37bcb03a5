/*
 * Answers GET requests under the area and controller route by echoing the abc value after a fixed
 * greeting, wrapped in a 200 response.
 */
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;

namespace SOLLAVO.Core.Security.Api.Controllers
{
    /// <summary>
    /// The route resolves to SOLLAVOCoreSecurity/Values/Puff.
    /// </summary>
    [Area("SOLLAVOCoreSecurity")]
    [ApiController]
    [Route("[area]/[controller]")]
    public class ValuesController : ControllerBase
    {
        /// <summary>
        /// The action name is appended to the class route template, giving the full request path.
        /// </summary>
        [HttpGet]
        [Route("[action]")]
        public IActionResult Puff(string abc)
        {
            return Ok("Hola desde areaaaaa! " + abc);
        }
    }
}
