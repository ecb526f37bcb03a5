namespace Sollavo.Runtime.Controls.Diagnostics.InspectorTools
{
	/// <summary>
	/// A text output that inspector commands write their lines to.
	/// </summary>
	public interface IOutputWindow
	{
		void WriteLine(string text);

		void Clear();
	}
}
