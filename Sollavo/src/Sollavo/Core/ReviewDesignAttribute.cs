/*
 * Attribute holding one text string, set only through its constructor.
 */
namespace Sollavo.Core
{
	using System;

	public class ReviewDesignAttribute : Attribute
	{
		public ReviewDesignAttribute(string text)
		{
			Text = text;
		}

		public string Text
		{
			get; private set;
		}
	}
}
