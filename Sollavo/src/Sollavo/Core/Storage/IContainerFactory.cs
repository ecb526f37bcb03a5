namespace Sollavo.Core.Storage
{
    /// <summary>
    /// Marks a storage that can make containers (IStorage); the code asks nothing more of it.
    /// </summary>
    public interface IContainerFactory
    {
    }
}
