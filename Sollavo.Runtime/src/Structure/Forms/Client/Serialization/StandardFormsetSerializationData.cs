namespace Sollavo.Runtime.Structure.Forms.Client.Serialization
{
	using System.Collections.Generic;
	using System.Collections.ObjectModel;
	using System.Linq;
	using System.Runtime.Serialization;

	/// <summary>
	/// Holds serialization data for the separate forms 
	/// </summary>
	[DataContract]
	public class SeparatedFormsData
	{
		/// <summary>
		/// The data format version
		/// </summary>
		[DataMember(Order = 1)]
		public int Version { get; set; }

		/// <summary>
		/// The name of the master form associated with the property.
		/// </summary>
		[DataMember(Order = 2)]
		public string MasterName { get; set; }
	}

	/// <summary>
	/// Name and value pair for a formset variable. Both are kept as strings, so any typed value
	/// must be converted by the reader.
	/// </summary>
	[DataContract]
	public class FormsetVarData
	{
		[DataMember(Order = 1)]
		public string Name { get; set; }

		[DataMember(Order = 2)]
		public string Value { get; set; }
	}

	/// <summary>
	/// One value of an array, placed by row and column indexes. Value is typed as object, so its
	/// runtime type must be one the data contract serializer can handle.
	/// </summary>
	[DataContract]
	public class ArrayRecordData
	{
		[DataMember(Order = 1)]
		public int RowIndex { get; set; }

		[DataMember(Order = 2)]
		public int ColIndex { get; set; }

		[DataMember(Order = 3)]
		public object Value { get; set; }
	}

	/// <summary>
	/// Maps an array column index to its name.
	/// </summary>
	[DataContract]
	public class ArrayColData
	{
		[DataMember(Order = 1)]
		public int Index { get; set; }

		[DataMember(Order = 2)]
		public string Name { get; set; }
	}

	/// <summary>
	/// Message object for whenever Forms change in the formset.
	/// </summary>
	public class FormsetCollectionChangeEventArgs : System.EventArgs
	{
		/// <summary>
		/// Both sequences are copied with ToList at construction, so later changes to the sources
		/// do not show up here. Passing null for either throws ArgumentNullException.
		/// </summary>
		public FormsetCollectionChangeEventArgs(IEnumerable<FormsetId> added, IEnumerable<FormsetId> removed)
		{
			this.Added = new Collection<FormsetId>(added.ToList());
			this.Removed = new Collection<FormsetId>(removed.ToList());
		}

		public Collection<FormsetId> Added { get; private set; }

		public Collection<FormsetId> Removed { get; private set; }
	}
}
