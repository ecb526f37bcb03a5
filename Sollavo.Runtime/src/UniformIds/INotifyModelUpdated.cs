/*
 * Receives the uniform id of a model item that was updated.
 */
namespace Sollavo.Runtime.UniformIds
{
	public interface INotifyModelUpdated
	{
		void Notify(IUniformId id);
	}
}
