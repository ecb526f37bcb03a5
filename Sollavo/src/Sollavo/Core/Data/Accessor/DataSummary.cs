namespace Sollavo.Core.Data.Accessor
{
    /// <summary>
    /// One listed record: its id ('/'-separated, relative to the accessor's root) and whether it
    /// is kept as versions.
    /// </summary>
    public class DataSummary
    {
        public DataSummary(string id, bool isVersioned)
        {
            Id = id;
            IsVersioned = isVersioned;
        }

        public string Id { get; private set; }
        public bool IsVersioned { get; private set; }

        public override string ToString()
        {
            return Id;
        }
    }
}
