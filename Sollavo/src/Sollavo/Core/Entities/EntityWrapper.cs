/*
 * Names one entity and its set within a request, with an action key, an order and field names; the
 * generic form adds a typed Item and an Items list.
 */
using SOLLAVO.Core.Common.Entities;
using System.Collections.Generic;

namespace SOLLAVO.Core.Entities
{
    public class EntityWrapper
    {
        public EntityWrapper()
        {
        }

        public string EntityName { get; set; }
        public string EntitySetName { get; set; }
        public string ActionKey { get; set; }
        public int Order { get; set; }

        public List<string> Fields { get; set; }
    }

    public class EntityWrapper<TEntity> : EntityWrapper where TEntity : class
    {
        public EntityWrapper()
        {
            // Items starts empty, while the base Fields list stays null until assigned.
            Items = new List<TEntity>();
        }

        public TEntity Item { get; set; }
        public List<TEntity> Items { get; set; }
    }
}
