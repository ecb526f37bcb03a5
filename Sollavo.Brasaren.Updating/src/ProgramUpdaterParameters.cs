/*
 * Settable strings describing a program update: version, file name, redirect and URL.
 */
namespace Sollavo.Brasaren.Updating
{
    public class ProgramUpdaterParameters
    {
        public string UpdateVersion { get; set; }
        public string UpdateFileName { get; set; }
        public string UpdateRedirect { get; set; }
        public string UpdateUrl { get; set; }
    }
}
