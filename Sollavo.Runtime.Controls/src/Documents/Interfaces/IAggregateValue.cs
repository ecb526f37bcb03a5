/*
 * Exposes a settable string that names an aggregate group.
 */
namespace Sollavo.Runtime.Controls.Documents.Interfaces
{
	public interface IAggregateValue
	{
		string AggregateGroup { get; set; }
	}
}
