/*
 * Defines internal data shapes made only of settable properties for query responses. One generic
 * result carries a typed document list with resource identifiers and a count. A count variant
 * carries documents that each hold only a Count. A last shape wraps a query string.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Net.Http.Formatting;

namespace SOLLAVO.Core.BR
{  
    internal class DocumentDBResult<TEntity> where TEntity : class
    {
        /// <summary>
        /// Nothing here sets these values; the properties only hold what is assigned.
        /// </summary>
        public bool IsRegistered { get; set; }
        public string _rid { get; set; }
        public string _self { get; set; }
        public List<TEntity> Documents { get; set; }
        public int Count { get; set; }
    }

    internal class DocumentCountResult
    {
        public int Count { get; set; }

    }

    /// <summary>
    /// Resultado de una consulta Select Count(*) en DocumnentDB
    /// </summary>
    internal class DocumentDBCountResult
    {
        public bool IsRegistered { get; set; }
        public string _rid { get; set; }
        public string _self { get; set; }
        /// <summary>
        /// Each entry has its own Count, separate from the outer Count property on this class.
        /// </summary>
        public List<DocumentCountResult> Documents { get; set; }
        public int Count { get; set; }
    }
    /// <summary>
    /// Has the same single lowercase query property as DocumentQueryText.
    /// </summary>
    internal class SqlQuerySpec
    {
        public string query { get; set; }
    }
}
