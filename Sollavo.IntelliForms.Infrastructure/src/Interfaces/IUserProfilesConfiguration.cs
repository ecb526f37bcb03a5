/*
 * Supplies the configured user profiles path as a string.
 */
namespace Sollavo.IntelliForms.Infrastructure.Interfaces
{
    public interface IUserProfilesConfiguration
    {
        string Path { get; }
    }
}
