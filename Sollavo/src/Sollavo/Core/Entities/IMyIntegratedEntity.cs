/*
 * Contract for entities carrying a settable, nullable Guid integration identifier.
 */
using System;

namespace SOLLAVO.Core.Entities
{
	public interface IMyIntegratedEntity
	{
		Guid? IntegrationID { get; set; }
	}
}
