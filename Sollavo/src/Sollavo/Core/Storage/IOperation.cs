/*
 * Turns an input of T into an output of the same type.
 */
namespace Sollavo.Core.Storage
{
    public interface IOperation<T>
    {
        T Execute(T input);
    }
}
