using System.Collections.Generic;
using Microsoft.AspNetCore.Mvc;
using SOLLAVO.Core.Entities;
using SOLLAVO.Core.Security.Api.Controllers;
using SOLLAVO.Core.Security.Api.Models.secAppTemplates;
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
    }
}
