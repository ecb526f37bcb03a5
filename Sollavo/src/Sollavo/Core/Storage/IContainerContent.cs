/*
 * Content inside a container, read and written as raw bytes.
 */
namespace Sollavo.Core.Storage
{
    public interface IContainerContent : IIdentifiable<ContainerKey>
    {
        IContainer Parent { get; }

        byte[] ReadData();
        void WriteData(byte[] data);
    }
}
