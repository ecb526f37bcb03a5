/*
 * Carries one API request's inputs: routing and paging fields, credentials, search and sort text,
 * keys, and a Params dictionary of raw values gathered from the url, body or headers. GetParam
 * turns one Params entry into a requested type, always going through the entry's string form:
 * simple types are parsed with Convert or Guid.Parse, and every other type is read as JSON. Params
 * must be assigned before GetParam is called, since the constructor only creates Entities.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace SOLLAVO.Core.Entities
{
    public class ApiWrapper
    {
        /// <summary>
        /// Get all received parameters in the url, request or headers of api
        /// </summary>
        public IDictionary<string, object> Params { get; set; }

        /// <summary>
        /// Returns default(T) when the name is not a key in Params, e.g. 0 for int, false for bool,
        /// null for a class. The switch matches the short type name, so int? (named Nullable`1) and
        /// any class or list fall to the JSON branch.
        /// </summary>
        public T GetParam<T>(string nameParam)
        {
            T result = default(T);

            object value = null;
            if (this.Params.TryGetValue(nameParam, out value))
            {
                switch (typeof(T).Name)
                {
                    // Every case parses value.ToString(), so a stored 5 and a stored "5" both give
                    // 5. The Convert string parsers use the current culture, so how "1.5" reads as
                    // Decimal or Double depends on it.
                    case "String":
                        result = (T)Convert.ChangeType(value.ToString(), typeof(T));
                        break;
                    case "Int32":
                        result = (T)Convert.ChangeType(Convert.ToInt32(value.ToString()), typeof(T));
                        break;
                    case "Int64":
                        result = (T)Convert.ChangeType(Convert.ToInt64(value.ToString()), typeof(T));
                        break;
                    case "Decimal":
                        result = (T)Convert.ChangeType(Convert.ToDecimal(value.ToString()), typeof(T));
                        break;
                    case "Boolean":
                        result = (T)Convert.ChangeType(Convert.ToBoolean(value.ToString()), typeof(T));
                        break;
                    case "DateTime":
                        result = (T)Convert.ChangeType(Convert.ToDateTime(value.ToString()), typeof(T));
                        break;
                    case "Double":
                        result = (T)Convert.ChangeType(Convert.ToDouble(value.ToString()), typeof(T));
                        break;
                    case "Guid":
                        result = (T)Convert.ChangeType(Guid.Parse(value.ToString()), typeof(T));
                        break;
                    case "Single":
                        result = (T)Convert.ChangeType(Convert.ToSingle(value.ToString()), typeof(T));
                        break;
                    default:
                        // Null JSON members are skipped rather than assigned, so target properties
                        // keep their initial values; e.g. T=List<int> with value "[1,2]" gives a
                        // two-item list.
                        result = JsonConvert.DeserializeObject<T>(value.ToString(), new JsonSerializerSettings() { NullValueHandling = NullValueHandling.Ignore });
                        break;
                }
            }

            return result;
        }

        public string OverrideAppNameKey { get; set; }
        //Cuando el proyecto procesa una respuesta a travez del servidor se envía la verison del cliente 
        public int ServerVersion { get; set; }
        public List<EntityWrapper> Entities { get; set; }
        public string Fields { get; set; }
        public string UIEntity { get; set; }
        public string Usemode { get; set; }
        public string Token { get; set; }
        public bool AllFields { get; set; }

        public ApiWrapper() 
        {
            this.Entities = new List<EntityWrapper>();
        }

        public object[] ExtraParams { get; set; }
        public string ExtraUrlQuery { get; set; }
        public List<string> Ids { get; set; }
        public int? Page { get; set; }
        public int? PageSize { get; set; }
        public string MethodName { get; set; }
        public object Data { get; set; }
        public string ContentText { get; set; }
        public string EntitySetName { get; set; }
        public string EntityKeyName { get; set; }
        public string AppKey { get; set; }
        public string FreeText { get; set; }
        public string QueryFilter { get; set; }
        public string SortBy { get; set; }
        public string SortDirection { get; set; }       
        public string Username { get; set; }
        public string Password { get; set; }
        public string CompanyId { get; set; }
        public object ItemKey { get; set; }
        public List<object> ItemKeys { get; set; }
        public bool IncludeDeleted { get; set; }
    }
}
