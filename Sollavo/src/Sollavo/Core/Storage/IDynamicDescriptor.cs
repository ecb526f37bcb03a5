/*
 * A descriptor with property change notification and metadata, exposing a dynamic Bag bound at run
 * time and a settable Data object.
 */
using Sollavo.Core.Identity;
using Sollavo.Core.Metadata;
using System.ComponentModel;

namespace Sollavo.Core.Storage
{
    public interface IDynamicDescriptor<TId> : IDescriptor<TId>, INotifyPropertyChanged, IHasMetadata
        where TId : System.IComparable<TId>, System.IEquatable<TId>
    {
        dynamic Bag { get; }
        DynamicMetadata Data { get; set; }
    }
}
