/*
 * Orders two instances of T by reflection, walking T's own public instance properties and then its
 * public instance fields. It returns the first nonzero CompareTo result, so members earlier in the
 * reflection order decide first. Members whose value on x is null or not IComparable never take
 * part.
 */
using System;
using System.Reflection;

namespace SOLLAVO.Core.Utilities
{
    /// <summary>
    /// Object helper
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public static class ObjectHelper<T>
    {
        /// <summary>
        /// Compared two objects
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <returns></returns>
        public static int Compare(T x, T y)
        {
            var type = typeof(T);

            // A null on either side counts as equal rather than ordering nulls first or last.
            if (x == null || y == null)
            {
                return 0;
            }

            // DeclaredOnly leaves out members inherited from base classes, so only members
            // declared on T itself are compared. GetProperties gives no guaranteed order.
            PropertyInfo[] properties = type.GetProperties(BindingFlags.DeclaredOnly
                                      | BindingFlags.Public
                                      | BindingFlags.Instance
                                     );

            FieldInfo[] fields = type.GetFields(BindingFlags.DeclaredOnly
                                      | BindingFlags.Public
                                      | BindingFlags.Instance
                                     );

            int nResult = 0;

            foreach (PropertyInfo property in properties)
            {
                IComparable val = property.GetValue(x, null) as IComparable;

                if (val != null)
                {
                    object item2 = property.GetValue(y, null);

                    // The value from y is passed as a plain object, so its runtime type must be
                    // one that x's value accepts in CompareTo. For example, with x.Age 30 and
                    // y.Age 25, this gives a positive result, which is returned at once.
                    nResult = val.CompareTo(item2);

                    if (nResult != 0)
                    {
                        return nResult;
                    }

                }
            }

            // Fields are reached only when every comparable property compared equal.
            foreach (FieldInfo field in fields)
            {
                IComparable val = field.GetValue(x) as IComparable;

                if (val != null)
                {
                    object item2 = field.GetValue(y);

                    nResult = val.CompareTo(item2);

                    if (nResult != 0)
                    {
                        return nResult;
                    }

                }
            }

            // Reaching here means every comparison returned zero or none ran, so this is always 0.
            return nResult;
        }
    }
}
