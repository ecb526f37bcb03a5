/*
 * Pairs a formset id with its data, set once at construction.
 */
using Sollavo.Runtime.UniformIds;
using Sollavo.Runtime.Structure.Forms.Data;

namespace Sollavo.Runtime.Structure.Forms.Client
{
    public sealed class PersistableFormsetData : IPersistableFormsetData
    {
        public FormsetId Id { get; private set; }
        public IFormsetData Data { get; private set; }

        public PersistableFormsetData(FormsetId id, IFormsetData data)
        {
            Id = id;
            Data = data;
        }
    }
}
