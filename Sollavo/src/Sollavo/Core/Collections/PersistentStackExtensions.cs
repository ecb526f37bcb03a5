/*
 * Extensions that let a null PersistentStack stand for an empty one.
 */
namespace Sollavo.Core.Collections
{
    public static class PersistentStackExtensions
    {
        /// <summary>
        /// Callers must keep the returned stack, since this method does not change the stack
        /// variable they pass in; a null stack yields a new one-element stack.
        /// </summary>
        public static PersistentStack<T> SafePush<T>(this PersistentStack<T> stack, T value)
        {
            if (stack != null)
            {
                return stack.Push(value);
            }
            return new PersistentStack<T>(value);
        }

        public static bool IsNullOrEmpty<T>(this PersistentStack<T> stack)
        {
            return stack == null || stack.IsEmpty;
        }
    }
    
}
