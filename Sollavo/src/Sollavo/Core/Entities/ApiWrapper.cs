/*
 * Extends the request wrapper with a typed payload, a single Item plus an Items list, and adds a
 * parameter reader that uses JSON only. Also defines a create-request variant with a ReturnType
 * and a flat message/status/reason/data response shape.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace SOLLAVO.Core.Entities
{
    public class ApiWrapper<TModel> : ApiWrapper where TModel : class
    {
        public bool ContainsKey(string nameParam)
        {
            return this.Params.ContainsKey(nameParam);
        }

        public T GetParamToObject<T>(string nameParam)
        {
            T result = default(T);

            object value = null;
            if (this.Params.TryGetValue(nameParam, out value))
            {
                // Unlike GetParam, no type is parsed with Convert: the entry's string form is
                // always read as JSON, and a missing name yields default(T).
                result = JsonConvert.DeserializeObject<T>(value.ToString(), new JsonSerializerSettings() { NullValueHandling = NullValueHandling.Ignore });
            }

            return result;
        }

        public ApiWrapper() 
        {
            // The base constructor runs first, so both Entities and Items start empty while Item
            // stays null.
            this.Items = new List<TModel>();
        }
        
        public TModel Item { get; set; }
        public List<TModel> Items { get; set; }
    }

    public class ApiWrapperCreate<TModel> : ApiWrapper<TModel> where TModel : class
    {

        public string ReturnType { get; set; }
    }

    public class ApiWrapperResponse
    {
        public string message { get; set; }
        public string status { get; set; }
        public string reason { get; set; }
        public Object data { get; set; }
    }
}
