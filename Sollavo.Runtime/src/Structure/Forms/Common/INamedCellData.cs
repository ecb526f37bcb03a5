using System;
using Sollavo.Runtime.UniformIds;

namespace Sollavo.Runtime.Structure.Forms.Common
{
    /// <summary>
    /// A named cell that knows the element (form set, form or sheet data) that holds it.
    /// </summary>
    public interface INamedCellData<out TParent, TParentKey> : INamedCellData, INavigableChild<TParent, TParentKey, string>
        where TParent : INavigable<TParentKey>
        where TParentKey : IComparable<TParentKey>, IEquatable<TParentKey>
    {
    }
}
