/*
 * Holds the Type values that pick the component row or the forms row out of an app manifest.
 */
namespace Sollavo.Runtime.Structure.Manifests.App
{
	public class AppManifestRecords
	{
		public const string Components = "COMFT";
		public const string Forms = "FRMFT";
	}
}
