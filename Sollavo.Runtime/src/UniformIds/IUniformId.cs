/*
 * A uniform id links to its parent and holds one segment made of an axis and a value. Ids are
 * equatable and comparable, and they create child ids.
 */
using System;

namespace Sollavo.Runtime.UniformIds
{
	public interface IUniformId : IEquatable<IUniformId>, IComparable<IUniformId>
	{
		IUniformId Parent { get; }
		IUniformIdSegment Segment { get; }
		IUniformId CreateChildId(IUniformIdSegment segment);
	}

	public interface IUniformIdSegment
	{
		UniformIdAxis Axis { get; }
		object Value { get; }
		T GetValue<T>();
	}
}
