/*
 * Rewrites property-selector expressions written against one type into selectors over another
 * type, matching the collected properties by name. ExtendedPropertyInfo wraps a PropertyInfo so
 * that collected properties compare by the property alone.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Reflection;

namespace SOLLAVO.Core.Data.Entity
{
    public class Utils
    {
        /// <summary>
        /// Each property gathered from a source expression by
        /// EntityFrameworkHelper.CollectRelationalMembers becomes a separate lambda over T; for
        /// example, a collected Customer property yields p =&gt; (object)p.Customer. An empty array
        /// gives an empty list.
        /// </summary>
        public static List<Expression<System.Func<T, object>>> ConvertExpression<T, Tsource>(Expression<System.Func<Tsource, object>>[] expressionArray)
        {
            List<Expression<System.Func<T, object>>> expressionListResult = new List<Expression<System.Func<T, object>>>();
            foreach (Expression<System.Func<Tsource, object>> item in expressionArray)
            {
                List<ExtendedPropertyInfo> propertyInfoList = new List<ExtendedPropertyInfo>();
                EntityFrameworkHelper.CollectRelationalMembers(item, propertyInfoList);
                foreach (ExtendedPropertyInfo extendPropertyInfo in propertyInfoList)
                {
                    ParameterExpression parameter = Expression.Parameter(typeof(T), "p");
                    // Only the property name carries over, so T must declare a property with that
                    // name or Expression.Property throws ArgumentException.
                    MemberExpression member = Expression.Property(parameter, extendPropertyInfo.PropertyInfo.Name);
                    Expression<System.Func<T, object>> expressionItem = Expression.Lambda<System.Func<T, object>>(Expression.Convert(member, typeof(object)), parameter);
                    expressionListResult.Add(expressionItem);
                }
            }
            return expressionListResult;
        }
    }

    // class used for the compare EF include properties
    internal class ExtendedPropertyInfo : IEquatable<ExtendedPropertyInfo>
    {
        public ExtendedPropertyInfo(PropertyInfo propertyInfo)
        {
            PropertyInfo = propertyInfo;
        }

        public PropertyInfo PropertyInfo { get; private set; }
        public bool NoUpdate { get; set; }

        public override bool Equals(object obj) { return Equals(obj as ExtendedPropertyInfo); }

        public bool Equals(ExtendedPropertyInfo other)
        {
            if (other == null)
            {
                return false;
            }

            // NoUpdate is ignored, so two wrappers around the same property are equal whatever
            // that flag holds.
            return object.Equals(PropertyInfo, other.PropertyInfo);
        }

        public override int GetHashCode() { return GetType().GetHashCode() ^ PropertyInfo.GetHashCode(); }
    }
}
