namespace System
{
    using global::System.ComponentModel;
    using global::System.Linq;

    /// <summary>
    /// Enumeration extension methods.
    /// </summary>
    public static class EnumExtensions
    {
        /// <summary>
        /// Gets the text of the <see cref="DescriptionAttribute"/> of an enumeration value, or its name if it has none.
        /// </summary>
        /// <param name="value">The enumeration value.</param>
        /// <returns>The description text.</returns>
        public static string ToDescription(this Enum value)
        {
            // ToString gives a member name only for a single defined value. For combined flags or
            // undefined numbers GetField returns null, and the plain ToString text, such as "A, B"
            // or digits, is returned.
            var field = value.GetType().GetField(value.ToString());
            if (field != null)
            {
                var attribute = field.GetCustomAttributes(typeof(DescriptionAttribute), false)
                                     .Cast<DescriptionAttribute>()
                                     .FirstOrDefault();
                if (attribute != null)
                {
                    return attribute.Description;
                }
            }

            return value.ToString();
        }

        /// <summary>
        /// Finds the value of the enumeration type of <paramref name="value"/> whose description matches.
        /// </summary>
        /// <param name="value">A value of the enumeration type to search.</param>
        /// <param name="description">The description to look for.</param>
        /// <returns>The matching value, or null if none matches.</returns>
        public static Enum? FromDescription(this Enum value, string description)
        {
            foreach (var item in Enum.GetValues(value.GetType()))
            {
                // Values are scanned in declared order using ordinal, case-sensitive equality. The
                // first match wins, so a repeated description, or a member name equal to another
                // member's description, resolves to the earlier value.
                if (description == ((Enum)item).ToDescription())
                {
                    return (Enum)item;
                }
            }

            return null;
        }
    }
}
