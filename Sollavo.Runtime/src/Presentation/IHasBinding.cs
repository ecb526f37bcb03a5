using Sollavo.Runtime.UniformIds;

namespace Sollavo.Runtime.Presentation
{
	/// <remarks>This is leftover from the c++ days, was never used in the .net implementation.</remarks>
	public interface IHasBinding
	{
		/// <summary>
		/// Binding to the active model element for this item.
		/// </summary>
		IElementBinding Binding { get; }
	}
}
