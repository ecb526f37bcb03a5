/*
 * Navigates by uniform id: up through a parent navigator and down to a child by segment.
 */
namespace Sollavo.Runtime.UniformIds
{
	public interface INavigableByUniformId : IHasUniformId
	{
		INavigableByUniformId ParentNavigator { get; }
		IHasUniformId GetChild(IUniformIdSegment segment);
	}
}
