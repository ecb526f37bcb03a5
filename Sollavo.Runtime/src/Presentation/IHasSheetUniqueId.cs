using Sollavo.Core.Layout;

namespace Sollavo.Runtime.Presentation
{
	/// <summary>
	/// DB ids normally unique on a specific type, so things like cells and graphics need
	/// single unique ids to find them without needing a separate collection. Since there
	/// should be only thousands of graphics per sheet using one base class to preserve
	/// unique identification wouldn't be bad.
	/// 
	/// In implementation, offers similar semantics to a UniformId. That is, the Sheet and
	/// ViewPoint together must be unique at any given time, but if you remove an element
	/// they may be recycled.
	/// </summary>
	public interface IHasSheetUniqueId
	{
		/// <summary>
		/// Unique per sheet only while the element exists; a removed element's id may be reused, so
		/// do not keep it after removal.
		/// </summary>
		ViewPosId SheetUniqueId { get; }
	}
}
