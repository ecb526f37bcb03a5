using Sollavo.Metadata;
using Sollavo.IntelliForms.ClientForms;

// The forms' mark, lock and subscription keys, so that the manager view's [Form_IsMarked] binding
// finds its key by name.
[assembly: MetadataKeyProviderClass(typeof(ClientFormsManagerViewModel))]
