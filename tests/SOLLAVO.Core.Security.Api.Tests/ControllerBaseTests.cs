using System.Collections.Generic;
using Microsoft.AspNetCore.Mvc;
using SOLLAVO.Core.Entities;
using SOLLAVO.Core.Security.Api.Controllers;
using SOLLAVO.Core.Security.Api.Models.secAppTemplates;
using SOLLAVO.Core.Security.Api.Models.secModComOptions;
using SOLLAVO.Core.Security.Api.Models.secRoles;
using SOLLAVO.Core.Api;
using SOLLAVO.Core.Api.Models;
using SOLLAVO.Core.Security.Api.Models.secCompanies;
using SOLLAVO.Core.Security.Api.Models.secCompanyExtraDatas;
using SOLLAVO.Core.Security.Api.Models.secInvoiceDetails;
using SOLLAVO.Core.Security.Api.Models.secMoneyPayments;
using SOLLAVO.Core.Security.Api.Models.secUserCompanies;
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

        /// <summary>GET Get of secCompanyExtraDatas with both a filter argument and a "q" search
        /// value: both conditions apply, and only the row that meets both is listed.</summary>
        [Fact]
        public void Get_CompanyExtraDatasWithAFilterAndQ_ListsTheRowThatMeetsBoth()
        {
            string name = "Legal " + System.Guid.NewGuid().ToString("N");
            foreach (var address in new[] { "First street", "Second street" })
                Assert.Equal("success", ((ApiWrapperResponse)((JsonResult)NewController<secCompanyExtraDatasController>()
                    .Create(new ApiWrapperCreate<secCompanyExtraDataModel>() { Item = new secCompanyExtraDataModel() { LegalName = name, Address = address } })).Value).status);

            var controller = NewController<secCompanyExtraDatasController>();
            controller.HttpContext.Request.QueryString = new Microsoft.AspNetCore.Http.QueryString("?q=" + System.Uri.EscapeDataString("Address = \"Second street\""));
            var answer = (ApiWrapperResponse)((JsonResult)controller.Get("LegalName = \"" + name + "\"", 10, 1, null, null)).Value;

            var item = Assert.Single(Assert.IsType<List<secCompanyExtraDataModel>>(answer.data));
            Assert.Equal("Second street", item.Address);
        }

        /// <summary>GET Get of secInvoiceDetails with both a filter argument and a "q" search
        /// value: both conditions apply, and only the line that meets both is listed.</summary>
        [Fact]
        public void Get_InvoiceDetailsWithAFilterAndQ_ListsTheLineThatMeetsBoth()
        {
            System.Guid invoice = System.Guid.NewGuid();
            foreach (var qty in new[] { 1m, 2m })
                Assert.Equal("success", ((ApiWrapperResponse)((JsonResult)NewController<secInvoiceDetailsController>()
                    .Create(new ApiWrapperCreate<secInvoiceDetailModel>() { Item = new secInvoiceDetailModel() { GuidInvoice = invoice, Qty = qty } })).Value).status);

            var controller = NewController<secInvoiceDetailsController>();
            controller.HttpContext.Request.QueryString = new Microsoft.AspNetCore.Http.QueryString("?q=" + System.Uri.EscapeDataString("Qty = 2"));
            var answer = (ApiWrapperResponse)((JsonResult)controller.Get("GuidInvoice = \"" + invoice + "\"", 10, 1, null, null)).Value;

            var item = Assert.Single(Assert.IsType<List<secInvoiceDetailModel>>(answer.data));
            Assert.Equal(2m, item.Qty);
        }

        /// <summary>GET UIModel?contextType=Add of secMoneyPayments: the form shows the fields
        /// that a new payment needs.</summary>
        [Fact]
        public void UIModel_AddForm_ShowsTheEditableFields()
        {
            var answer = (ApiWrapperResponse)((JsonResult)NewController<secMoneyPaymentsController>().GetUIModel(UIModelContextTypes.Add)).Value;
            var form = Assert.IsType<UIModel<secMoneyPaymentModel>>(answer.data);

            Assert.False(form.Properties.Find(p => p.PropertyName == "Name").IsHidden);
            Assert.False(form.Properties.Find(p => p.PropertyName == "NameKey").IsHidden);
        }

        /// <summary>A create that names its user by key and by text (the lookup's text, with no
        /// FksecUser) stores the link to that user.</summary>
        [Fact]
        public void Create_WithTheUserByKeyAndText_StoresTheLink()
        {
            System.Guid user = System.Guid.NewGuid(), company = SOLLAVO.Core.My.Context.CurrentContext.Company.GuidCompany;
            var link = new ApiWrapperCreate<secUserCompanyModel>() { Item = new secUserCompanyModel() { GuidUser = user, GuidCompany = company, FksecUserText = "ann@example.org" } };
            var owned = new ApiWrapperCreate<secCompanyModel>() { Item = new secCompanyModel() { Name = "Owned " + company, GuidUserOwner = user, FksecUserText = "ann@example.org" } };

            Assert.Equal("success", ((ApiWrapperResponse)((JsonResult)NewController<secUserCompaniesController>().Create(link)).Value).status);
            Assert.Equal("success", ((ApiWrapperResponse)((JsonResult)NewController<secCompaniesController>().Create(owned)).Value).status);

            Assert.Equal(1, SOLLAVO.Core.Security.BR.secUserCompaniesBR.Instance.GetCount(p => p.GuidUser == user && p.GuidCompany == company));
            Assert.Equal(1, SOLLAVO.Core.Security.BR.secCompaniesBR.Instance.GetCount(p => p.GuidUserOwner == user));
        }
    }
}
