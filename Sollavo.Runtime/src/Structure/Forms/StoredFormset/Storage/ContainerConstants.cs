namespace Sollavo.Runtime.Structure.Forms.StoredFormset.Storage
{
    /// <summary>
    /// Names used by the folder-based formset store; they match the names the stored formset
    /// and attachment adapters read ("container.meta", "Default.FormsetData", "Attachments",
    /// "AttachmentData").
    /// </summary>
    public static class ContainerConstants
    {
        public const string ContainerMetadataFilename = "container.meta";
    }

    /// <summary>
    /// Item types of the containers and contents of a formset store.
    /// </summary>
    public static class ItemTypes
    {
        public const string Formset = "Formset";
        public const string FormsetData = "FormsetData";
        public const string Attachments = "Attachments";
        public const string AttachmentData = "AttachmentData";
    }

    /// <summary>
    /// The root namespace of a formset store.
    /// </summary>
    public static class ContainerNamespaces
    {
        public const string Formsets = "Formsets";
    }
}
