/*
 * Routed event arguments that carry one typed value for handlers to read.
 */
using System.Windows;

namespace Sollavo.Runtime.Windows
{
	public class ValueRoutedEventArgs<TValue> : RoutedEventArgs
	{
		public ValueRoutedEventArgs(TValue value)
		{
			Value = value;
		}

		public TValue Value      { get; set; }
	}
}
