/*
 * An empty class; it declares no members, state or behavior.
 */
namespace SOLLAVO.Core.Context
{
    public class Data
    {
    }
}
