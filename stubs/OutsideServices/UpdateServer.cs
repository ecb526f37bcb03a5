// Stands in for the update server of the desktop program (IntelliForms), which the shipped
// ServerInfo.csv names: a GET of a path answers the file at that path under a folder (the app
// manifest IF.mft, the forms manifests and masters, Sollavo/Core/AvailableVersions.xml and the
// installers, IF/Alerts/Alert.xml, the download test's file), or 404 where there is none.
using System.IO;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.FileProviders;

namespace OutsideServices
{
    public static class UpdateServer
    {
        public static void Map(WebApplication app, string folder)
        {
            Directory.CreateDirectory(folder);
            var files = new PhysicalFileProvider(Path.GetFullPath(folder));
            app.MapGet("/{**path}", (string path) =>
            {
                var file = files.GetFileInfo(path ?? "");
                return file.Exists && !file.IsDirectory ? Results.File(file.PhysicalPath, "application/octet-stream") : Results.NotFound();
            });
        }
    }
}
