using System;
using System.Configuration;
using System.Linq;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc.Infrastructure;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Newtonsoft.Json.Serialization;
using SOLLAVO.Core.Api;
using SOLLAVO.Core.My;
using SOLLAVO.Core.Security.BR;

namespace SOLLAVO.Core.Security.Api
{
    /// <summary>
    /// The start of the web service: the settings (appsettings.json) give the connection string
    /// SOLLAVOCoreSecurityContext, the DatabaseProvider and the EncryptionKey; the schema comes
    /// from the EF model. Each request's user and company are read from its session and set in
    /// Context.CurrentContext.
    /// </summary>
    public class Program
    {
        public static void Main(string[] args)
        {
            var builder = WebApplication.CreateBuilder(args);
            var settings = builder.Configuration;

            SOLLAVO.Core.Configuration.ConfigurationSettings.SetConnectionStringInCache("SOLLAVOCoreSecurityContext", settings.GetConnectionString("SOLLAVOCoreSecurityContext"));
            if (settings["DatabaseProvider"] == "PostgreSQL")
            {
                // DateTime as "timestamp without time zone", as SQL Server's datetime holds it.
                AppContext.SetSwitch("Npgsql.EnableLegacyTimestampBehavior", true);
                SOLLAVOCoreSecurityContext.UseProvider = (options, connectionString) => options.UseNpgsql(connectionString);
            }
            SetAppSetting("EncryptionKey", settings["EncryptionKey"]);

            builder.Services.AddControllers().AddNewtonsoftJson(options => options.SerializerSettings.ContractResolver = new DefaultContractResolver());
            builder.Services.AddHttpContextAccessor();
            builder.Services.AddSingleton<IActionContextAccessor, ActionContextAccessor>();
            builder.Services.AddDistributedMemoryCache();
            builder.Services.AddSession();
            builder.Services.AddScoped<MyAPIAuthorizeFilterAttribute>();

            using (var context = new EFContext())
                context.Database.EnsureCreated();

            var app = builder.Build();
            app.UseSession();
            app.Use(async (http, next) =>
            {
                SignInStandIn(http);
                Context.CurrentContext = CurrentContextOf(http);
                await next();
            });
            app.MapControllers();
            app.Run();
        }

        /// <summary>
        /// Stands in for the sign-in that the service does not have: a request that names a user
        /// (header X-SignIn-User: user name or e-mail) signs that user and the user's company
        /// (secUserCompanies) into its session; a name that no user has signs out.
        /// </summary>
        private static void SignInStandIn(HttpContext http)
        {
            string name = http.Request.Headers["X-SignIn-User"];
            if (string.IsNullOrEmpty(name))
                return;
            http.Session.Clear();
            var user = new secUsersBR(true).GetBy(p => p.UserName == name || p.Email == name).FirstOrDefault();
            if (user == null)
                return;
            http.Session.SetString("GuidUser", user.GuidUser.ToString());
            var company = new secUserCompaniesBR(true).GetBy(p => p.GuidUser == user.GuidUser).FirstOrDefault();
            if (company != null)
                http.Session.SetString("GuidCompany", company.GuidCompany.ToString());
        }

        /// <summary>The request's context: the user and company that its session holds.</summary>
        private static CurrentContextInfo CurrentContextOf(HttpContext http)
        {
            var current = new CurrentContextInfo() { HttpContext = http };
            string guidUser = http.Session.GetString("GuidUser");
            string guidCompany = http.Session.GetString("GuidCompany");
            if (guidUser != null)
                current.User = new secUsersBR(true).GetByKey(Guid.Parse(guidUser));
            if (guidCompany != null)
                current.Company = new secCompaniesBR(true).GetByKey(Guid.Parse(guidCompany));
            return current;
        }

        /// <summary>Hands a setting on to appSettings, where the code reads it
        /// (ConfigurationManager.AppSettings).</summary>
        private static void SetAppSetting(string key, string value)
        {
            var config = System.Configuration.ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);
            config.AppSettings.Settings.Remove(key);
            config.AppSettings.Settings.Add(key, value);
            config.Save(ConfigurationSaveMode.Modified);
            System.Configuration.ConfigurationManager.RefreshSection("appSettings");
        }
    }
}
