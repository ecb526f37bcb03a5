/*
 * Limits deserialization to types reachable from T. The allow-list is built once per binder
 * instance. A requested type is loaded only if its name, with version numbers replaced, is in that
 * list; otherwise a SerializationException is thrown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;

namespace Sollavo.Core.Serialization
{
    public sealed class CustomBinder<T> : SerializationBinder
    {
        private readonly IEnumerable<string> _allowedTypes;

        public CustomBinder()
        {
            _allowedTypes = CustomBinderHelpers.GetBinderTypes(typeof(T));
        }

        public override Type BindToType(string assemblyName, string typeName)
        {
            // Only the lookup uses the version-neutral name; Assembly.Load and GetType still
            // receive the original strings.
            if (_allowedTypes.Contains(CustomBinderHelpers.DummyUpVersionNumbers(typeName)))
                return Assembly.Load(assemblyName).GetType(typeName);

            throw new SerializationException(string.Concat(typeName,
                " is not an allowed type."));
        }
    }
}
