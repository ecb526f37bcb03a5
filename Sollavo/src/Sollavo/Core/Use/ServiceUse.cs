
/*
 * Declares an empty public class with no members.
 */
namespace SOLLAVO.Core.Use
{
    public class ServiceUse
    {
    }
}
