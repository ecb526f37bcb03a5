/*
 * Metadata records for an entity and its properties. Each EntityModel has a title, a name and a
 * PropertyModel list, and each property carries form and list order, key and navigation flags, a
 * data type, a visible position and validations.
 */
using System.Collections.Generic;

namespace SOLLAVO.Core.Entities
{
    public class Validation
    {
    }

    public class PropertyModel
    {
        public PropertyModel()
        {
            // Validations starts empty so callers can add to it directly; FormOrder and ListOrder
            // stay null until a value is assigned.
            this.Validations = new List<Validation>();
        }
        public string Title { get; set; }
        public bool IsPropertyKey { get; set; }
        public bool IsNavigation { get; set; }
        public bool IsNavigationMany { get; set; }
        public string SystemProperty { get; set; }
        public int? FormOrder { get; set; }
        public int? ListOrder { get; set; }
        public string PropertyName { get; set; }
        public string DataType { get; set; }
        public VisiblePosition VisiblePosition { get; set; }
        public List<Validation> Validations { get; set; }
    }

    public class EntityModel
    {
        public string Title { get; set; }
        public string EntityName { get; set; }

        public EntityModel()
        {
            this.Properties = new List<PropertyModel>();
        }

        public List<PropertyModel> Properties { get; set; }
    }
}
