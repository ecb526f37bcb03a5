/*
 * Declares a mapping from a profile name to a profile form name.
 */
namespace Sollavo.IntelliForms.Profiles.Interfaces
{
    public interface IProfileFormResolver
    {
        string GetProfileFormName(string profileName);
    }
}
