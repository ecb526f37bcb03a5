/*
 * Looks up the customized master repository that belongs to a given year.
 */
using Sollavo.Runtime.Structure.Forms.Masters.Customizations;

namespace Sollavo.IntelliForms.Forms.Storage
{
	public interface IMultiYearCustomizedMasterRepository
	{
		ICustomizedMasterRepository GetCustomizedMasterRepository(int year);
	}
}
