/*
 * Creates an instance of T through CreateInstance.
 */
namespace Sollavo.Core.Reflection
{
    public interface IServiceBuilder<T>
    {
        T CreateInstance();
    }
}
