/*
 * Declares EntityFilter, a public class with no members.
 */
namespace SOLLAVO.Core.Entities
{
    public class EntityFilter
    {
    }
}
