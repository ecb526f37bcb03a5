using System.Collections.Generic;
using System.Linq;

namespace System.Xml.Linq
{
    /// <summary>
    /// Extension methods for serializing data
    /// </summary>
    public static class XElementSerializableExtensions
    {
        /// <summary>
        /// Appends the element only if the value is not null
        /// </summary>
        /// <param name="element"></param>
        /// <param name="name"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        public static XElement Append(this XElement element, string name, IXElementSerializable value)
        {
            if (value != null)
                element.Add(value.ToXElement(name));
            return element;
        }

        public static XElement Append(this XElement element, IXElementSerializable value)
        {
            if (value != null)
                element.Add(value.ToXElement());
            return element;
        }

        public static XElement Append<T>(this XElement element, string name, IEnumerable<T> values)
            where T : IXElementSerializable
        {
            // The container element is always added, even when values is null, so readers see an
            // empty container rather than no element.
            var container = new XElement(name);
            element.Add(container);
            // A null sequence is treated as empty. Elements come from ToXElement() with no name,
            // so each item picks its own name.
            if (values != null)
                foreach (var value in values)
                    container.Add(value.ToXElement());
            return element;
        }

        public static XElement Append<T>(this XElement element, IEnumerable<T> children)
            where T : IXElementSerializable
        {
            if (children != null)
                foreach (var child in children)
                    element.Add(child.ToXElement());
            return element;
        }

        public static T Extract<T>(this XElement element)
            where T : IXElementSerializable, new()
        {
            var child = new T();
            child.LoadFromXElement(element);
            return child;
        }

        public static T Extract<T>(this XElement element, Func<T> factory)
            where T : IXElementSerializable
        {
            // The factory's result is used as it is; a null return throws on LoadFromXElement.
            var child = factory.Invoke();
            child.LoadFromXElement(element);
            return child;
        }

        public static T Extract<T>(this XElement element, Func<T> factory, string name)
            where T : IXElementSerializable
        {
            // Only the first child with this name is read.
            var childElement = element.Element(name);

            // Don't continue with the null we know is there
            if (childElement == null)
                return default(T);

            var child = factory.Invoke();
            child.LoadFromXElement(childElement);
            return child;
        }

        /// <summary>
        /// Builds a single T instance from an element with the specified name under the element
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="element">The element to extract from</param>
        /// <param name="name">The name of the child element containing T to extract</param>
        public static T Extract<T>(this XElement element, string name)
            where T : IXElementSerializable, new()
        {
            var childElement = element.Element(name);

            // Don't continue with the null we know is there
            if (childElement == null)
                return default(T);

            var child = new T();
            child.LoadFromXElement(childElement);
            return child;
        }

        /// <summary>
        /// Acts on a single serialized item with an extraction function
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="element"></param>
        /// <param name="name"></param>
        /// <param name="action"></param>
        /// <returns></returns>
        public static XElement Extract<T>(this XElement element, string name, Action<T> action)
            where T : class, IXElementSerializable, new()
        {
            var result = element.Extract<T>(name);
            // Because T is a class, a missing child gives null and the action is skipped.
            if (result != null)
                action(result);

            return element;
        }

        public static XElement Extract<T>(this XElement element, string containerName, string childName, Action<IEnumerable<T>> action)
            where T : IXElementSerializable, new()
        {
            // A missing container is read as an empty sequence, because ExtractMultiple returns null
            // then.
            var values = (element.ExtractMultiple<T>(containerName, childName) ?? Enumerable.Empty<T>()).ToArray();
            action.Invoke(values);

            return element;
        }

        public static IEnumerable<T> ExtractMultiple<T>(this XElement element, string containerName, string childName)
            where T : IXElementSerializable, new()
        {
            var childrenElement = element.Element(containerName);
            if (childrenElement != null)
            {
                // With no child name given, every child of the container is read whatever its
                // name.
                if (string.IsNullOrEmpty(childName))
                    return childrenElement.Elements().Select(e => e.Extract<T>());

                // The result is lazy; each enumeration builds new T instances again.
                return childrenElement.Elements(childName).Select(e => e.Extract<T>());
            }

            // A missing container returns null, not an empty sequence, so callers must check for
            // null.
            return null;
        }

        public static IEnumerable<T> ExtractMultiple<T>(this XElement element, string childName)
            where T : IXElementSerializable, new()
        {
            return element.Elements(childName).Select(e => e.Extract<T>());
        }
    }
}
