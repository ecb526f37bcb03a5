/*
 * For an enum Type given as the binding source, builds a list of EnumInfo entries, each pairing a
 * member's display name, access text and value. The list is then filtered by instructions passed
 * in the converter parameter. EnumInfo compares and hashes by all three parts. Converting back is
 * not supported.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.ComponentModel;
using System.Windows.Data;
using System.Windows.Markup;
using Sollavo.Core.Preferences;

namespace Sollavo.Runtime.Windows
{
	/// <summary>
	/// Display name, access text and value of a single enumeration field.
	/// </summary>
	[DebuggerDisplay("\\{ DisplayName = {DisplayName}, AccessText = {AccessText}, Value = {Value} \\}")]
	public sealed class EnumInfo : IEquatable<EnumInfo>
	{
    private readonly string _accessText;
    private readonly string _displayName;
	  private readonly object _value;

		public EnumInfo(string displayName, string accessText, object value)
		{
			_displayName = displayName;
		    _accessText = accessText;
            _value = value;
		}

		public string DisplayName
		{
			get { return _displayName; }
		}

	    public string AccessText
	    {
            get { return _accessText; }
	    }

	    public object Value
		{
            get { return _value; }
		}

		/// <summary>
		/// Two entries are equal only when display name, access text and value all match.
		/// GetHashCode XORs the same three parts, with null counting as 0, so equal entries hash
		/// alike.
		/// </summary>
		public bool Equals(EnumInfo obj)
		{
			if (obj == null)
				return false;

			if (!string.Equals(_displayName, obj._displayName))
				return false;

		    if (!string.Equals(_accessText, obj._accessText))
		        return false;

			if (!object.Equals(_value, obj._value))
				return false;

			return true;
		}

		public override bool Equals(object obj)
		{
			return Equals((obj as EnumInfo));
		}

		public override int GetHashCode()
		{
			int hash = 0;
			hash = hash ^ (_displayName == null ? 0 : _displayName.GetHashCode());
		    hash = hash ^ (_accessText == null ? 0 : _accessText.GetHashCode());
			hash = hash ^ (_value == null ? 0 : _value.GetHashCode());

			return hash;
		}

		public override string ToString()
		{
			return string.Format("{{ DisplayName = {0}, AccessText = {1}, Value = {2} }}", DisplayName, AccessText, Value);
		}
	}

	/// <summary>
	/// IValueConverter that converts a given enum type to a list
	/// of <see cref="EnumInfo"/> describing its fields
	/// </summary>
	public class EnumInfoConverter : IValueConverter
	{
		/// <summary>
		/// value is cast directly to Type. An enum's public static fields are its members. Each
		/// member takes its DescriptionAttribute text as display name and its AccessTextAttribute
		/// text as access text, falling back to the field name when the attribute is absent. An
		/// access-text attribute whose text is null falls back to the display name instead.
		/// </summary>
		public object Convert(object value, Type targetType, Object parameter, System.Globalization.CultureInfo culture)
		{
			var enumInfos = (
					from field
					in ((Type)value).GetFields(BindingFlags.Static | BindingFlags.Public)
					let descriptionAttr = field.GetCustomAttributes(
								typeof(DescriptionAttribute), false
						).Cast<DescriptionAttribute>().SingleOrDefault()
					let description = descriptionAttr == null ?
						field.Name : descriptionAttr.Description
					let accessTextAttr = field.GetCustomAttributes(
                                typeof(AccessTextAttribute), false
                        ).Cast<AccessTextAttribute>().SingleOrDefault()
                    let accessText = accessTextAttr == null ? field.Name : accessTextAttr.AccessText
					select new { field, description, accessText }
				).Select(a => new EnumInfo(a.description, a.accessText ?? a.description, a.field.GetValue(null)));

			// now filter this based off the converter parameter

      var list = enumInfos.ToList();

      // A string parameter is split on semicolons and each instruction is applied to the list in
      // turn. Any other parameter leaves the list unfiltered.
      var str = parameter as string;

      if (str != null)
      {
        //get the instructions code
        var instructions = str.Split(';');

        foreach (var instruction in instructions)
        {
          ProcessInstruction(instruction, ref list);
        }
      }

      return list;
		}

    /// <summary>
    /// Only EXCLUDE: instructions act; others are ignored. The 8 prefix characters are cut off and
    /// the rest is split on commas, so EXCLUDE:Red,Green drops entries whose display name is Red or
    /// Green in any case. Names are not trimmed. The list is replaced, which is why it is passed by
    /// ref.
    /// </summary>
    internal void ProcessInstruction(string instruction, ref List<EnumInfo> list)
    {
      if (instruction.StartsWithIgnoreCase("EXCLUDE:"))
      {
        var excludeNames = instruction.Substring(8).Split(',');
        list = list.Where(x => !excludeNames.Contains(x.DisplayName, StringComparer.OrdinalIgnoreCase)).ToList();
      }
    }

    public object ConvertBack(object value, Type targetType, Object parameter, System.Globalization.CultureInfo culture)
    {
      throw new NotSupportedException();
    }
	}
}
