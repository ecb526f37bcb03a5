/*
 * Exposes an IEventWindow so that callers can reach it and display it.
 */
namespace Sollavo.Runtime.Controls.Diagnostics
{
	public interface IHasEventWindow
	{
		IEventWindow EventWindow { get; }
	}
}
