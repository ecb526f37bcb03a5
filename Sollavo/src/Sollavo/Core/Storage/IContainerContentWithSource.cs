/*
 * Container content that also reports its source location string.
 */
namespace Sollavo.Core.Storage
{
    public interface IContainerContentWithSource : IContainerContent
    {
        string SourceLocation { get; }
    }
}
