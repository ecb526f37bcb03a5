/*
 * Declares an empty security class that holds no state and defines no members.
 */
namespace SOLLAVO.Core.Security
{
    public class AuthProvider
    {
    }
}
