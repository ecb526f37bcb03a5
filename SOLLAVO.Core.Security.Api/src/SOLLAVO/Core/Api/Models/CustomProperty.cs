namespace SOLLAVO.Core.Api.Models
{
    /// <summary>A name and value attached to a property definition or a UI model.</summary>
    public class CustomProperty
    {
        public string Name { get; set; }
        public object Value { get; set; }
    }
}
