/*
 * Maps the three profile names to their form names; any other name, null included, gives an empty
 * string.
 */
using System.ComponentModel.Composition;
using Sollavo.IntelliForms.Profiles.Interfaces;

namespace Sollavo.IntelliForms.Profiles
{
    public class ProfileFormResolver : IProfileFormResolver
    {
        public string GetProfileFormName(string profileName)
        {
            switch (profileName)
            {
                case "Individual":
                    return "PROIND";
                case "Business":
                    return "PROBUS";
                case "Preparer":
                    return "PROPREP";
            }
            return string.Empty;
        }
    }
}
