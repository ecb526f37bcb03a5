namespace Sollavo.Core.Storage
{
    /// <summary>
    /// A queryable data source whose filters are written against the item type itself.
    /// </summary>
    public interface IQueryableDataSource<T> : IQueryableDataSource<T, T>
    {
    }
}
