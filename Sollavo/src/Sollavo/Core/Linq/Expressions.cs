/*
 * Declares an empty class with only a parameterless constructor and no state.
 */
namespace SOLLAVO.Core.Linq
{
    public class Expressions
    {
        public Expressions()
        {
        }
    }
}
