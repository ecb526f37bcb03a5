// Stands in for the outside servers that the web service (SOLLAVO.Core.Security.Api) calls, on this
// machine: the GeoNames REST API (api.geonames.org) and the TimeZoneDB REST API (api.timezonedb.com)
// over HTTP, and an SMTP server. The web service names the two REST hosts in its code, so it reaches
// them through its HTTP proxy setting (HTTP_PROXY=http://127.0.0.1:<this port>); a proxied request
// keeps its path, which tells the two APIs apart. Mail reaches the SMTP stand-in through the settings
// SMTPServer, SMTPPort and SMTPSSLEnabled. The desktop program's update server is served here too,
// from a folder: the update servers' list that ships with the program names this port.
using Microsoft.AspNetCore.Builder;
using Microsoft.Extensions.Configuration;

namespace OutsideServices
{
    public class Program
    {
        public static void Main(string[] args)
        {
            var app = WebApplication.CreateBuilder(args).Build();
            GeoNames.Map(app);
            TimeZoneDb.Map(app);
            UpdateServer.Map(app, app.Configuration["UpdateServer:Folder"] ?? "updates");
            Smtp.Start(app.Configuration.GetValue("Smtp:Port", 2525), app.Configuration["Smtp:Folder"] ?? "mail");
            app.Run();
        }
    }
}
