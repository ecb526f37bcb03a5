using System;

namespace Opt
{
	/// <summary>
	/// Marks a string property that takes a positional word of the command line. The words go to
	/// the arguments in OrderIndex order; a required argument that gets no word is an error.
	/// </summary>
	[AttributeUsage(AttributeTargets.Property, AllowMultiple = false)]
	public class ArgumentAttribute : Attribute
	{
		public string Name { get; set; }

		public bool Optional { get; set; }

		public int OrderIndex { get; set; }
	}
}
