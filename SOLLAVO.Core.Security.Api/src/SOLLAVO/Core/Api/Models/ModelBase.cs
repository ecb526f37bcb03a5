using Newtonsoft.Json;

namespace SOLLAVO.Core.Api.Models
{
    /// <summary>Base of the API models: the key as text, the business object it was bound from
    /// and whether it is new.</summary>
    public abstract class ModelBase
    {
        public abstract string Id { get; set; }

        public abstract override string ToString();

        [JsonIgnore]
        public object BusinessObjectObject { get; set; }

        public bool IsNew { get; set; } = true;
    }
}
