// A stand-in for AbstractIndexCreationTask (RavenDB client library, which no registry here serves).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq.Expressions;

namespace Raven.Client.Indexes
{
    /// <summary>
    /// A map/reduce index over documents of type TDocument whose results have type TReduceResult;
    /// a derived class sets Map and Reduce. Its name is the class name with "_" read as "/".
    /// </summary>
    public abstract class AbstractIndexCreationTask<TDocument, TReduceResult>
    {
        protected Expression<Func<IEnumerable<TDocument>, IEnumerable>> Map { get; set; }

        protected Expression<Func<IEnumerable<TReduceResult>, IEnumerable>> Reduce { get; set; }

        public virtual string IndexName
        {
            get { return GetType().Name.Replace("_", "/"); }
        }
    }
}
