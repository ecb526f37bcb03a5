using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Sollavo.Core;

namespace System.Xml.Linq
{
    public static class XElementExtensions
    {
        /// <summary>
        /// Appends a boolean attribute to the element
        /// </summary>
        /// <param name="element"></param>
        /// <param name="name"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        public static XElement Append(this XElement element, string name, bool value)
        {
            // A bool is always written, false included, unlike the int, double and string
            // overloads, which skip zero or empty values.
            element.Add(new XAttribute(name, value));
            return element;
        }

        /// <summary>
        /// Appends an attribute to the element only if the value is not null or empty
        /// </summary>
        /// <param name="element"></param>
        /// <param name="name"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        public static XElement Append(this XElement element, string name, string value)
        {
            if (!string.IsNullOrEmpty(value))
                element.Add(new XAttribute(name, value));
            return element;
        }

        /// <summary>
        /// Appends an attribute to the element only if the value is not zero
        /// </summary>
        /// <param name="element"></param>
        /// <param name="name"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        public static XElement Append(this XElement element, string name, int value)
        {
            // Zero is never written, so the reader must treat a missing attribute as 0.
            if (value != 0)
                element.Add(new XAttribute(name, value));
            return element;
        }

        /// <summary>
        /// Appends an attribute to the element only if the value is not zero
        /// </summary>
        /// <param name="element"></param>
        /// <param name="name"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        public static XElement Append(this XElement element, string name, double value)
        {
            // Both 0.0 and -0.0 compare equal to 0.0 and are skipped. NaN is written.
            if (value != 0.0)
                element.Add(new XAttribute(name, value));
            return element;
        }

        public static XElement Extract(this XElement element, string name, Action<string> action)
        {
            var attribute = element.Attribute(name);
            if (attribute != null)
                action(attribute.Value);
            return element;
        }

        public static XElement Extract(this XElement element, string name, Action<int> action)
        {
            var attribute = element.Attribute(name);
            // Parsing uses the current culture and throws on bad text; GetAttributeAsInt falls
            // back to a default instead.
            if (attribute != null)
                action(int.Parse(attribute.Value));
            return element;
        }

        public static XElement Extract(this XElement element, string name, Action<double> action)
        {
            var attribute = element.Attribute(name);
            // double.Parse uses the invariant culture, matching the invariant text that XAttribute
            // writes.
            if (attribute != null)
                action(double.Parse(attribute.Value, CultureInfo.InvariantCulture));
            return element;
        }

        public static XElement Extract(this XElement element, string name, Action<bool> action)
        {
            var attribute = element.Attribute(name);
            // bool.Parse accepts "true" or "false" in any case, which matches what the bool Append
            // writes.
            if (attribute != null)
                action(bool.Parse(attribute.Value));
            return element;
        }

        /// <summary>
        /// Parses an enum from an XML attribute
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="element"></param>
        /// <param name="name"></param>
        /// <param name="defaultValue"></param>
        /// <returns>T</returns>
        public static T GetEnumAttribute<T>(this XElement element, string name, T defaultValue = default(T))
        {
            var attribute = element.Attribute(name);
            if (attribute != null)
                return (T)Enum.Parse(typeof(T), attribute.Value, true);

            return defaultValue;
        }

        public static int GetAttributeAsInt(this XElement element, string attribute, int defaultValue = 0)
        {
            var a = element.Attribute(attribute);

            if (a == null)
                return defaultValue;

            int result;
            if (!int.TryParse(a.Value, out result))
                return defaultValue;

            return result;
        }

        public static bool GetAttributeAsBool(this XElement element, string attribute, bool defaultValue)
        {
            var a = element.Attribute(attribute);

            if (a == null)
                return defaultValue;

            bool result;
            if (!bool.TryParse(a.Value, out result))
                return defaultValue;

            return result;
        }

        public static string GetAttributeAsString(this XElement element, string attribute)
        {
            var a = element.Attribute(attribute);

            return a != null ? a.Value : null;
        }

        public static string GetAttributeAsString(this XElement element, string attribute, string defaultValue)
        {
            var a = element.Attribute(attribute);

            return a != null ? a.Value : defaultValue;
        }

        /// <summary>
        /// Takes an attribute as a comma separated list of parameters.  Intended for a single list of items, not an empty element split
        /// </summary>
        public static IEnumerable<string> GetAttributeAsCommaSeparatedList(this XElement element, string attribute)
        {
            var value = element.GetAttributeAsString(attribute);
            if (!string.IsNullOrEmpty(value))
            {
                // Items are not trimmed and empty entries are kept, so "a, b,," gives "a", " b",
                // "", "".
                return value.Split(',');
            }

            return Enumerable.Empty<string>();
        }

        public static string GetFirstValue(this XElement element, params string[] attributes)
        {
            // Names are tried in the order given, and the first attribute present wins even when
            // its value is empty.
            return attributes.Select(s => element.Attribute(s)).Where(a => a != null).Select(a => a.Value).FirstOrDefault();
        }

        public static Result<string> TryGetAttributeValue(this XElement element, string name, bool required)
        {
            var attribute = element.Attribute(name);

            if (attribute != null)
                return Result.Success(attribute.Value);

            var message = "Missing attribute {0} on element {1}".FormatWith(name, element.Name.LocalName);

            // When required, a missing attribute throws instead of giving a failure result.
            if (required)
                throw new Exception(message);

            return Result.Failure<string>(message);
        }

        public static string GetAttributeValue(this XElement element, string name, bool required = false, string defaultValue = null)
        {
            var result = element.TryGetAttributeValue(name, required);
            return result.IsSuccess ? result.Value : defaultValue;
        }

        public static T GetAttributeValue<T>(this XElement element, string name, bool required = false, T defaultValue = default(T))
        {
            var result = element.TryGetAttributeValue(name, required);
            // ChangeType uses the invariant culture and throws on unconvertible text. An attribute
            // that is present is never replaced by defaultValue.
            return result.IsSuccess ? (T)Convert.ChangeType(result.Value, typeof(T), CultureInfo.InvariantCulture) : defaultValue;
        }
    }
}
