namespace Sollavo.Runtime.Structure.Forms.Masters.Storage
{
    /// <summary>
    /// Even though this is a file-based enum, we want to use explicit integer values out of paranoia - so that we can't, by mistake, change the underlying values 
    /// by re-ordering the initializers.
    /// </summary>
    public enum FormulaComponentType
    {
        /// <summary>
        /// The values are stored in files, so each member keeps its explicit number; reordering or
        /// inserting must not change an existing value.
        /// </summary>
        Constant = 0,
        Function = 1,
        Reference = 2,
        FlowControl = 3
    }
}
