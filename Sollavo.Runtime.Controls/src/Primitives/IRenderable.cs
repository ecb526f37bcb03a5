using System.Collections.Generic;
using System.Windows.Media;

namespace Sollavo.Runtime.Controls.Primitives
{
	/// <summary>
	/// Defines an interface for First-level rendering strategies
	/// These strategies are context-dependent - with control context objects
	/// implementing that strategy
	/// </summary>
	public interface IRenderable
	{
		/// <summary>
		/// Draws the selection on the control into the provided db
		/// </summary>
		/// <param name="dc">A DrawingContext object</param>
		void Render(DrawingContext dc);
	}


	/// <summary>
	/// A composite renderable. Both Add overloads append, so children keep the order in which they
	/// were added.
	/// </summary>
	public interface IRenderableGroup : IRenderable
	{
		/// <summary>
		/// Appends a child object to the collection
		/// </summary>
		void Add(IRenderable child);

		/// <summary>
		/// Appends many child objects to the collection
		/// </summary>
		void Add(IEnumerable<IRenderable> children);

		/// <summary>
		/// Gets the collection of child objects
		/// </summary>
		IEnumerable<IRenderable> Children { get; }
	}
}
