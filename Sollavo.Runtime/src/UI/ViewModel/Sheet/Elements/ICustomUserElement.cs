/*
 * Describes a sheet element identified by a uniform id. It has position, scale and size, with Max
 * counterparts for these, a presentation type, a raw byte payload, and flags for resizing and
 * modification.
 */
using System;
using Sollavo.Runtime.Presentation;
using Sollavo.Runtime.UI.ViewModel.Sheet.Elements;
using Sollavo.Runtime.UniformIds;

namespace Sollavo.Runtime.UI.ViewModel.Sheet.Elements
{
	public interface ICustomUserElement
	{
		IUniformId Id { get; }
		double X { get; set; }
		double ScaleX { get; set; }
		double Y { get; set; }
		double ScaleY { get; set; }
		double Width { get; set; }
		double Height { get; set; }
		double MaxX { get; set; }
		double MaxY { get; set; }
		double MaxWidth { get; set; }
		double MaxHeight { get; set; }
		CellPresentationType Type { get; }
		byte[] Data { get; set; }
		bool CanBeResized { get; set; }
		bool IsModified { get; set; }
	}
}
