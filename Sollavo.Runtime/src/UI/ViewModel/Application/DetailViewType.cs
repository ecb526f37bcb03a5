/*
 * Names the kind of detail view; Record is the zero value, so a default-initialized field holds
 * Record rather than None.
 */
namespace Sollavo.Runtime.UI.ViewModel.Application
{
	public enum DetailViewType
	{
		Record,
		Page,
		None,
	}
}
