/*
 * An empty class; it declares no members, state or behavior.
 */
namespace SOLLAVO.Core.Data
{
    public class Conversions
    {
    }
}
