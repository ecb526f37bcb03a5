/*
 * Exposes the uniform id that identifies an object.
 */
using Sollavo.Runtime.Presentation;

namespace Sollavo.Runtime.UniformIds
{
	public interface IHasUniformId
	{
		IUniformId UniformId { get; }
	}
}
