/*
 * Stages of an import: start, each imported item, completion or abort.
 */
namespace Sollavo.Runtime.Controls.Imports
{
	public enum ImportDataEvent
	{
		Started,
		ItemImported,
		Completed,
		Aborted
	}
}
