// A stand-in for the JsonIgnore attribute of the JSON.NET copy inside the RavenDB client library,
// which no registry here serves.
using System;

namespace Raven.Imports.Newtonsoft.Json
{
    /// <summary>
    /// Marks a property or field that the document serializer leaves out.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field, AllowMultiple = false)]
    public sealed class JsonIgnoreAttribute : Attribute
    {
    }
}
