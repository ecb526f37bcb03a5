using System;

namespace Opt
{
	/// <summary>
	/// Marks a property set by a named option ("-f", "--formula"). A property may carry several
	/// names.
	/// </summary>
	[AttributeUsage(AttributeTargets.Property, AllowMultiple = true)]
	public abstract class OptionAttribute : Attribute
	{
		protected OptionAttribute(string name)
		{
			Name = name;
		}

		public string Name { get; private set; }
	}

	/// <summary>
	/// A string option: the word after the option is its value.
	/// </summary>
	public class StringOptionAttribute : OptionAttribute
	{
		public StringOptionAttribute(string name)
			: base(name)
		{
		}
	}

	/// <summary>
	/// A switch: giving the option sets the property to true.
	/// </summary>
	public class BooleanOptionAttribute : OptionAttribute
	{
		public BooleanOptionAttribute(string name)
			: base(name)
		{
		}
	}

	/// <summary>
	/// An integer option: the word after the option is its value, a whole number.
	/// </summary>
	public class IntegerOptionAttribute : OptionAttribute
	{
		public IntegerOptionAttribute(string name)
			: base(name)
		{
		}
	}
}
