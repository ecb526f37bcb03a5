/*
 * Contract for supplying a device identifier as a UUID string.
 */
namespace Sollavo.Infrastructure.Identification
{
    public interface IDeviceIdProvider
    {
        string GetUuid();
    }
}
