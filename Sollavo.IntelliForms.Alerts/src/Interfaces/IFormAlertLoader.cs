/*
 * Loads the form alert file synchronously and returns it as a stream.
 */
using System.IO;

namespace Sollavo.Intelliforms.Alerts.Interfaces
{
    public interface IFormAlertLoader
    {
        Stream LoadFormAlertFile();
    }
}
