/*
 * Enumerates recurrence frequencies with explicit integer values starting at zero.
 */
using System.Net.Mail;

namespace SOLLAVO.Core.Net
{
	public enum FrequencyTypes
	{
		Weekley = 0,
		Daily = 1,
		Biweekly = 2,
		Monthly = 3,
	}
}
