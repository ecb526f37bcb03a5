using System.Collections.Generic;
using Microsoft.AspNetCore.Mvc;
using SOLLAVO.Core.Entities;
using SOLLAVO.Core.Security.Api.Controllers;
using SOLLAVO.Core.Security.Api.Models.secAppTemplates;
using SOLLAVO.Core.Security.Api.Models.secModComOptions;
using SOLLAVO.Core.Security.Api.Models.secRoles;
using Xunit;

namespace SOLLAVO.Core.Security.Api.Tests
{
    public class ControllerBaseTests : WebTestBase
    {
        /// <summary>POST Create and GET Get of /SOLLAVOCoreSecurity/secAppTemplates go through
        /// ControllerBase's routed actions, the controller's hooks and secAppTemplatesBR to the EF
        /// context, and the stored template comes back.</summary>
        [Fact]
        public void CreateThenGet_RoundTripsThroughTheBRToTheContext()
        {
            var create = new ApiWrapperCreate<secAppTemplateModel>()
            {
                Item = new secAppTemplateModel() { Title = "Round trip", Description = "made by the test" },
                ReturnType = "key"
            };
            var created = (ApiWrapperResponse)((JsonResult)NewController<secAppTemplatesController>().Create(create)).Value;
            Assert.Equal("success", created.status);

            var answer = (ApiWrapperResponse)((JsonResult)NewController<secAppTemplatesController>()
                .Get("Title = \"Round trip\"", 10, 1, "Title", "asc")).Value;
            var items = Assert.IsType<List<secAppTemplateModel>>(answer.data);
            var item = Assert.Single(items);
            Assert.Equal(created.data, item.Id);
            Assert.Equal("made by the test", item.Description);
        }

        /// <summary>A rule of the BR that refuses the change answers in place of the action's
        /// own answer (ContextRequest.ReplaceApiResponse read by ResolveApiResponse).</summary>
        [Fact]
        public void Create_AnswersWithTheRuleThatRefusedIt()
        {
            string name = "role-" + System.Guid.NewGuid().ToString("N");
            ApiWrapperResponse Create() => (ApiWrapperResponse)((JsonResult)NewController<secRolesController>()
                .Create(new ApiWrapperCreate<secRoleModel>() { Item = new secRoleModel() { RoleName = name } })).Value;

            Assert.Equal("success", Create().status);
            var second = Create();

            Assert.Equal(new[] { "error", "rolename-already-exists" }, new[] { second.status, second.reason });
            Assert.Equal(1, SOLLAVO.Core.Security.BR.secRolesBR.Instance.GetCount(p => p.RoleName == name));
        }

        /// <summary>GET Get with a "q" search value holding a plus sign: the framework has
        /// decoded q already, so the plus reaches the query as written and the row is found.</summary>
        [Fact]
        public void Get_WithQHoldingAPlus_FindsTheRow()
        {
            string value = "a+b " + System.Guid.NewGuid().ToString("N");
            var created = (ApiWrapperResponse)((JsonResult)NewController<secModComOptionsController>()
                .Create(new ApiWrapperCreate<secModComOptionModel>() { Item = new secModComOptionModel() { ValueString = value } })).Value;
            Assert.Equal("success", created.status);

            var controller = NewController<secModComOptionsController>();
            controller.HttpContext.Request.QueryString = new Microsoft.AspNetCore.Http.QueryString("?q=" + System.Uri.EscapeDataString("ValueString = \"" + value + "\""));
            var answer = (ApiWrapperResponse)((JsonResult)controller.Get(null, 10, 1, null, null)).Value;

            var item = Assert.Single(Assert.IsType<List<secModComOptionModel>>(answer.data));
            Assert.Equal(value, item.ValueString);
        }
    }
}
