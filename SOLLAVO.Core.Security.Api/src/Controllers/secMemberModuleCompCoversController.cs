using Microsoft.AspNetCore.Mvc;
using SOLLAVO.Core.Api.Controllers;


namespace SOLLAVO.Core.Security.Api.Controllers
{
	[Area("SOLLAVOCoreSecurity")]
	[Route("[area]/[controller]")]
	[ApiController]
	public partial class secMemberModuleCompCoversController : ControllerBase<SOLLAVO.Core.Security.Api.Models.secMemberModuleCompCovers.secMemberModuleCompCoverModel>
	{
		
	}
}
