using System;

namespace Sollavo.Core.Layout
{
	/// <summary>
	///   Provides data for when the IViewLayout has changed
	/// </summary>
	public class ViewLayoutChangedArgs : EventArgs
	{
		/// <summary>
		/// The value passed in may combine several ViewLayoutItemChanged flags.
		/// </summary>
		public ViewLayoutChangedArgs(ViewLayoutItemChanged itemChanged)
		{
			ItemsChanged = itemChanged;
		}

		/// <summary>
		///   Gets or sets the items changed.
		/// </summary>
		public ViewLayoutItemChanged ItemsChanged { get; set; }

		/// <summary>
		/// HasFlag is true only when every bit of the tested value is set in ItemsChanged.
		/// </summary>
		public bool ScaleChanged => ItemsChanged.HasFlag(ViewLayoutItemChanged.Scale);

		public bool ModelViewportChanged => ItemsChanged.HasFlag(ViewLayoutItemChanged.ModelViewport);

		public bool ViewportMappingChanged => ItemsChanged.HasFlag(ViewLayoutItemChanged.ViewportMapping);
	}
}
