/*
 * Combines the container and container-factory contracts in one storage type; IStorageExtender
 * exposes typed queries built from an expression tree.
 */
using System.Linq;
using System.Linq.Expressions;
using Sollavo.Core.Collections;
using Sollavo.Core.Metadata;
using Sollavo.Core.Query;
using Sollavo.Core.Values;

namespace Sollavo.Core.Storage
{
    public interface IStorage : IContainer, IContainerFactory
    {

    }


    public interface IStorageExtender
    {
        IQueryable<T> Query<T>(Expression exp);
    }

}
