/*
 * Declares an empty generic class whose TEntity must be a reference type, and a small holder whose
 * single settable string property carries query text.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Internal;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Query.Internal;
using Microsoft.EntityFrameworkCore.Storage;
using Microsoft.EntityFrameworkCore.ValueGeneration;
using SOLLAVO.Core.Linq;
using System;
using System.Linq.Expressions;
using Newtonsoft.Json;
using System.Net.Http;
using SOLLAVO.Core.Common;

namespace SOLLAVO.Core.BR
{
	/// <summary>
	/// Has no members, so only the class constraint on TEntity is enforced.
	/// </summary>
	public class NoSQLCosmosDB<TEntity> where TEntity : class
	{
	}
    /// <summary>
    /// Configuración del Query
    /// </summary>
    public class DocumentQueryText
    {
        /// <summary>
        /// Query
        /// </summary>
        public String query { get; set; }

    }
  
}
