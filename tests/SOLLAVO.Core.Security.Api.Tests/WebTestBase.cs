using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.EntityFrameworkCore;
using SOLLAVO.Core.Security;
using SOLLAVO.Core.Security.BusinessObjects;

namespace SOLLAVO.Core.Security.Api.Tests
{
    /// <summary>Points every context the BR classes make at one in-memory database and signs in
    /// a user and company, as the start does with the settings and its sign-in.</summary>
    public abstract class WebTestBase
    {
        static WebTestBase()
        {
            SOLLAVO.Core.Configuration.ConfigurationSettings.SetConnectionStringInCache("SOLLAVOCoreSecurityContext", "sollavo-web-tests");
            SOLLAVOCoreSecurityContext.UseProvider = (options, connectionString) => options.UseInMemoryDatabase(connectionString);
            SOLLAVO.Core.My.Context.CurrentContext.User = new secUser() { GuidUser = System.Guid.NewGuid(), UserName = "tester" };
            SOLLAVO.Core.My.Context.CurrentContext.Company = new secCompany() { GuidCompany = System.Guid.NewGuid(), Name = "Tests" };
        }

        /// <summary>A controller as routing makes it: with an HTTP context for the request.</summary>
        protected static T NewController<T>() where T : Controller, new()
        {
            var controller = new T();
            controller.ControllerContext = new ControllerContext() { HttpContext = new DefaultHttpContext() };
            return controller;
        }
    }
}
