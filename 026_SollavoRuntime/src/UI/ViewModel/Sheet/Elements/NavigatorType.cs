namespace Sollavo.Runtime.UI.ViewModel.Sheet.Elements
{
	/// <summary>
	/// The kinds of element navigator a sheet's navigation services hand out.
	/// </summary>
	public enum NavigatorType
	{
		Tab,
	}
}
