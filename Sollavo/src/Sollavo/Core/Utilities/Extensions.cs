using System;
using System.Reflection;

namespace SOLLAVO.Core
{
    /// <summary>Helpers that exist as plain statics (Entities.Utils, Localization.Utils), as the
    /// extension methods that their callers use.</summary>
    public static class Extensions
    {
        public static Type GetTypeFromList(this PropertyInfo property)
        {
            return SOLLAVO.Core.Entities.Utils.GetTypeFromList(property);
        }

        /// <summary>The value of one property in an encrypted key (Entities.Utils.GetPropertyKey).</summary>
        public static string GetPropertyKey(this string key, string propertyName = null)
        {
            return SOLLAVO.Core.Entities.Utils.GetPropertyKey(key, propertyName);
        }

        public static string GetRouteDataOrQueryParam(this Microsoft.AspNetCore.Mvc.Infrastructure.IActionContextAccessor requestContext, string param)
        {
            return SOLLAVO.Core.Web.Utils.GetRouteDataOrQueryParam(requestContext, param);
        }

        public static string IncludeToString<T>(this System.Linq.Expressions.Expression<Func<T, object>> path)
        {
            return SOLLAVO.Core.Linq.Utils.IncludeToString(path);
        }

        public static string GetLocalizedProperty(this object obj, string propertyName)
        {
            return SOLLAVO.Core.Localization.Utils.GetLocalizedProperty(obj, propertyName);
        }
    }
}
