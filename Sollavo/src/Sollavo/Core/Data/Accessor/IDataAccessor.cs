using System.Collections.Generic;
using System.Threading.Tasks;

namespace Sollavo.Core.Data.Accessor
{
    /// <summary>
    /// Stores and loads records by id; where and how a record of type T is kept follows its
    /// DataAccessAttribute (collection, versioning).
    /// </summary>
    public interface IDataAccessor
    {
        string BaseUri { get; }

        bool Save<T>(T obj);
        Task<bool> SaveAsync<T>(T obj);

        /// <summary>
        /// Version 0 means the latest; a missing record gives default(T).
        /// </summary>
        T Load<T>(string id, int version = 0);

        void Delete<T>(string id);

        /// <summary>
        /// The records whose id starts with idPrefix.
        /// </summary>
        IEnumerable<DataSummary> List(string idPrefix);
    }
}
