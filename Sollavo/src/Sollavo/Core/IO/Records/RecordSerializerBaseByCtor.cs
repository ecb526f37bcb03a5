namespace Sollavo.Core.IO.Records
{
    /// <summary>
    /// Record Serializer where the resulting type can be instantiated by a default ctor.
    /// </summary>
    public abstract class RecordSerializerBaseByCtor<T> : RecordSerializerBase<T> where T : IInitializable, new()
    {

        /// <summary>
        /// Every T here is IInitializable, so Read always calls Initialize on the new item.
        /// </summary>
        protected override T CreateItem()
        {
            return new T();
        }

    }
}
