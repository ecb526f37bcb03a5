/*
 * Stages of an export, including file saving, completion and abort.
 */
namespace Sollavo.Runtime.Controls.Exports
{
	public enum ExportDataEvent
	{
		Started,
		ItemExported,
		ExportCompleted,
		SaveFileStarted,
		FileSaved,
		FileNotSaved,
		Completed,
		Aborted
	}
}
