/*
 * Supplies the parent, axis and value that a uniform id is built from, and creates child ids.
 */
namespace Sollavo.Runtime.UniformIds
{
	public interface ISupportDelegatedUniformId
	{
		IUniformId GetUniformIdParent();
		UniformIdAxis GetUniformIdAxis();
		object GetUniformIdValue();

		IUniformId CreateChildId(IUniformIdSegment segment);
	}
}
