using System.Runtime.Serialization;

namespace SOLLAVO.Core.Data
{
	/// <summary>
	/// The data contract name and the EnumMember members form the serialized form. Renaming a
	/// member changes what goes over the wire.
	/// </summary>
	[DataContract(Name = "SortDirection")]
	public enum SortDirection
	{
		[EnumMember]Ascending,
		[EnumMember]Descending,
		// Other spellings that callers use for the same two directions.
		ASC = Ascending,
		Asc = Ascending,
		ASCENDING = Ascending,
		DESC = Descending,
		Desc = Descending,
		Descendant = Descending
	}

}
