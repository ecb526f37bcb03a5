/*
 * Immutable two- and three-item value tuples. Each Set method builds a new tuple in which the
 * named items are replaced and the rest are copied from the current one, so the original stays
 * unchanged. Because the fields are readonly, any update has to go through these methods, and the
 * caller must keep the returned value.
 */
namespace Sollavo.Runtime.Calculation.FunctionSupport.Currying
{
    /// <summary>
    /// A tuple that contains two items with decreasing but additive application of visitor actions.
    /// </summary>
    public struct CurryTuple<T1, T2>
    {
        /// <summary>
        /// Readonly, so a tuple never changes after construction; the Set methods produce a
        /// replacement instead.
        /// </summary>
        public readonly T1 Item1;
        public readonly T2 Item2;

        public CurryTuple(T1 item1, T2 item2)
        {
            Item1 = item1;
            Item2 = item2;
        }

        /// <summary>
        /// Returns a copy with Item1 replaced and Item2 carried over; calling it without using the
        /// result has no effect.
        /// </summary>
        public CurryTuple<T1, T2> Set1(T1 item1)
        {
            return new CurryTuple<T1, T2>(item1, Item2);
        }

        public CurryTuple<T1, T2> Set2(T2 item2)
        {
            return new CurryTuple<T1, T2>(Item1, item2);
        }
    }

    /// <summary>
    /// A tuple that contains three items with decreasing but additive application of visitor actions.
    /// </summary>
    public struct CurryTuple<T1, T2, T3>
    {
        public readonly T1 Item1;
        public readonly T2 Item2;
        public readonly T3 Item3;

        public CurryTuple(T1 item1, T2 item2, T3 item3)
        {
            Item1 = item1;
            Item2 = item2;
            Item3 = item3;
        }

        public CurryTuple<T1, T2, T3> Set1(T1 item1)
        {
            return new CurryTuple<T1, T2, T3>(item1, Item2, Item3);
        }

        public CurryTuple<T1, T2, T3> Set2(T2 item2)
        {
            return new CurryTuple<T1, T2, T3>(Item1, item2, Item3);
        }

        public CurryTuple<T1, T2, T3> Set3(T3 item3)
        {
            return new CurryTuple<T1, T2, T3>(Item1, Item2, item3);
        }

        /// <summary>
        /// The paired setters replace two items in a single copy; for example, Set1And3(a, c) on
        /// (x, y, z) gives (a, y, c).
        /// </summary>
        public CurryTuple<T1, T2, T3> Set1And2(T1 item1, T2 item2)
        {
            return new CurryTuple<T1, T2, T3>(item1, item2, Item3);
        }

        public CurryTuple<T1, T2, T3> Set1And3(T1 item1, T3 item3)
        {
            return new CurryTuple<T1, T2, T3>(item1, Item2, item3);
        }

        public CurryTuple<T1, T2, T3> Set2And3(T2 item2, T3 item3)
        {
            return new CurryTuple<T1, T2, T3>(Item1, item2, item3);
        }
    }
}
