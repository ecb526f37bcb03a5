using Sollavo.Core.Metadata;

namespace Sollavo.IntelliForms.Forms.Storage
{
	/// <summary>
	/// Provides acces to metadata about the current formset, that the formset does not have access to
	/// </summary>
	public sealed class IfFormsetMetadata
	{
		/// <summary>
		/// The client id associated with the currently loaded IntelliForms runtime
		/// </summary>
		public static readonly MetadataKey ClientIdKey = new MetadataKey
		{
			Name = "Formset_ClientId",
			IntrinsicType = typeof(string),
			PersistValue = false
		};
	}
}
