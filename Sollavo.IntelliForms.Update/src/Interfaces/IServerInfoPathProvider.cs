/*
 * Supplies one path string through a single read-only property.
 */
namespace Sollavo.IntelliForms.Update.Interfaces
{
   public interface IServerInfoPathProvider
   {
      string Path { get; }
   }
}
