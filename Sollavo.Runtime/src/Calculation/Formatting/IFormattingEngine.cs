using System.Runtime.Serialization;

using Sollavo.Core.Values;

namespace Sollavo.Runtime.Calculation.Formatting
{
    /// <summary>
    /// Rules are registered by name with DefineRule and later applied by that name in FormatValue.
    /// </summary>
    public interface IFormattingEngine
    {
        bool DefineRule( string ruleName, string expression );
        FormattedValue FormatValue( string rule, Variant value );
    }

    [DataContract]
    public enum ValueFormatType
    {
        [EnumMember]
        None,

        [EnumMember]
        Excel,

        [EnumMember]
        NextGen,

        // A format given by its own pattern rather than by one of the types above.
        [EnumMember]
        Custom,

        // The general format is no particular format type, the type a ValueFormat has by default.
        General = None
    }

    /// <summary>
    /// Formats a value either by a named rule string or by an already built ValueFormat.
    /// </summary>
    public interface IValueFormattingServices
    {
        FormattedValue FormatValue( string formatRule, Variant value );
        FormattedValue FormatValue( ValueFormat format, Variant value );
    }
}
