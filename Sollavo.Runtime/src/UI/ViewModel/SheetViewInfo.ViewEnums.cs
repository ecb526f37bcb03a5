using System;
using Sollavo.Core;
using Sollavo.Core.Layout;
using Sollavo.Runtime.Presentation;
using Sollavo.Runtime.Presentation.Layout;
using Sollavo.Runtime.UI.ViewModel.Sheet.Elements;

namespace Sollavo.Runtime.UI.ViewModel
{
	/// <summary>
	/// Direction for GetNextViewLocation. StartLocation ignores any prior location.
	/// </summary>
	public enum NextViewLocationFlags
	{
		StartLocation,

		Forward,
		Backward,

		Up,
		Down,
		Left,
		Right,

		// The names the sheet layout asks by.
		FirstItem = StartLocation,
		NextItem = Forward,
		PriorItem = Backward,
		LastItem = Right + 1,
		FirstInList,
		LastInList,
		Unknown,
	}

	public enum ViewLocationHints
	{
		Default
	}

	/// <summary>
	/// Bit flags that can be combined, for example Page | Hidden is 0x21.
	/// </summary>
	[Flags]
	public enum SheetViewInfoFlags
	{
		None = 0,
		Page = 1,
		Worksheet = 2,
		Support = 4,
		Development = 8,
		ItemizedList = 0x10,
		Hidden = 0x20,
		// A sheet any form view can show (ClientAppFormViewManager gives every sheet this flag).
		IsGlobal = 0x40,
		// A sheet the sheet-is-internal resolver names internal.
		Internal = 0x80,
	}

	/// <summary>
	/// Represents the activity of a view.  An "activity" implies a user interface element of some sort.
	/// </summary>
	public enum ViewActivity
	{
		Activated,
		Deactivated,
		Disposing,
	}
}
