/*
 * Content in a container, read and written as a typed T instead of bytes.
 */
namespace Sollavo.Core.Storage
{
    public interface IContainerContentAdaptor<T> : IIdentifiable<ContainerKey>
    {
        IContainer Parent { get; }

        T Read();
        void Write(T item);
    }
}
