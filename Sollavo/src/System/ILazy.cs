/*
 * Read-only view of a lazily created value and whether it exists yet.
 */
namespace System
{
    public interface ILazy<out T>
    {
        bool IsValueCreated { get; }
        T Value { get; }
    }

}
