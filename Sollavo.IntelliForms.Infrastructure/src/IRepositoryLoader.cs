/*
 * Contract for filling several model collections from an asynchronous repository. Each descriptor
 * is turned into a model by modelGenerator, and itemsIndexFunc gives that model's index into the
 * items array. The optional callbacks receive models on first add, add, update and delete, and the
 * load is handed back as an IDisposable.
 */
using System;
using System.Collections.Generic;
using Sollavo.Core;
using Sollavo.IntelliForms.BaseModels.Interfaces;

namespace Sollavo.IntelliForms.Infrastructure
{
    public interface IRepositoryLoader
    {
        IDisposable Load<TId, TDescriptor, TData, TModel>(ICollection<TModel>[] items,
            IAsyncRepository<TId, TDescriptor, TData> repository,
            Func<TDescriptor, TModel> modelGenerator,
            Func<TDescriptor, int> itemsIndexFunc,
            Action<TModel> itemAdded = null,
            Action<TModel> itemFirstAdded = null,
            Action<TModel> itemUpdated = null,
            Action<TModel> itemDeleted = null)
            where TId : IComparable<TId>, IEquatable<TId>
            where TDescriptor : IIdentifiable<TId>
            where TData : IIdentifiable<TId>
            where TModel : IIdentifiable<TId>;
    }
}
