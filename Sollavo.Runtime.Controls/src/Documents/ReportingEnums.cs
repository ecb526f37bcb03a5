/*
 * Aggregate functions and context values that a report can show.
 */
namespace Sollavo.Runtime.Controls.Documents
{
	public enum ReportAggregateValueType
	{
		Average,
		Count,
		Maximum,
		Minimum,
		Sum
	}

	public enum ReportContextValueType
	{
		PageNumber,
		PageCount,
		ReportName,
		ReportTitle
	}
}
