/*
 * Region abstraction that adds, removes and activates view objects and lists its current views.
 */
using System.Collections.Generic;

namespace Sollavo.Infrastructure.Utilities
{
    public interface IRegionEx
    {
        void Remove( object view );

        void Add( object view );

        void Activate( object view );

        IEnumerable<object> Views { get; }
    }
}
