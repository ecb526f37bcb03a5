// A stand-in for IDynamicJsonObject (RavenDB client library, which no registry here serves).
using Raven.Json.Linq;

namespace Raven.Abstractions.Linq
{
    /// <summary>
    /// A dynamic object that wraps a JSON object.
    /// </summary>
    public interface IDynamicJsonObject
    {
        RavenJObject Inner { get; }
    }
}
