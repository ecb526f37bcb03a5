/*
 * Exposes a read-only selection flag and an Update call.
 */
namespace Sollavo.Runtime.Controls
{
	public interface ISelected
	{
		bool IsSelected { get; }

		void Update();
	}
}
