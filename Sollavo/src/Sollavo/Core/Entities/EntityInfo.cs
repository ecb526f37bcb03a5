/*
 * Declares a property-change delegate and an interface exposing basic entity data.
 */
using System.ComponentModel;

namespace SOLLAVO.Core.Entities
{
	/// <summary>
	/// Shares its name with the System.ComponentModel delegate, so code importing both namespaces
	/// must qualify which one it means.
	/// </summary>
	public delegate void PropertyChangedEventHandler(object sender, PropertyChangedEventArgs e);
}
namespace SOLLAVO.Core.Entities.Base
{
	public interface IEntityInfo
	{
		EntityInfoBasicData BasicData { get; set; }
	}
}
