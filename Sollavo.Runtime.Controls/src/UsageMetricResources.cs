/*
 * Internal holder for a single string constant, ScratchPad.
 */
namespace Sollavo.Runtime.Controls
{
	internal class UsageMetricResources
	{
		public const string ScratchPad = "Scratch Pad";
	}
}
