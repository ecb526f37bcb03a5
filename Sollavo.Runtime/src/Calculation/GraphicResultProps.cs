namespace Sollavo.Runtime.Calculation
{
	/// <summary>
	/// The tags under which a GraphicResultValue stores its properties. They are the stored
	/// layout, numbered from 1 like the other app-defined results, so they must not be renumbered.
	/// </summary>
	public enum GraphicResultProps
	{
		Value = 1,
		IsEnabled = 2,
		XOffset = 3,
		YOffset = 4,
		Width = 5,
		Height = 6,
		PreserveAspect = 7,
	}
}
