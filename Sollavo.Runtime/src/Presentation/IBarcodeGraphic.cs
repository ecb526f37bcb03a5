namespace Sollavo.Runtime.Presentation
{
	/// <summary>
	/// An image graphic drawn as a barcode from its barcode settings.
	/// </summary>
	public interface IBarcodeGraphic : IImageGraphic, IBarcodeInfo
	{
	}
}
