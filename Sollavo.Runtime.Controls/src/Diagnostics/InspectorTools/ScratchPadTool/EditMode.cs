/*
 * Two edit modes, adding a new item or editing an existing one, numbered 0 and 1.
 */
namespace Sollavo.Runtime.Controls.Diagnostics.InspectorTools.ScratchPadTool
{
	public enum EditMode
	{
		AddNew	= 0,
		Edit	= 1
	}
}
