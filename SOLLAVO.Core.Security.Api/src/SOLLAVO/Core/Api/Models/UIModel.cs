/*
 * Holds the display metadata of one entity set: the property definitions, the module and entity
 * keys, the actions that serve it and its default sort, and, in the generic form, the items of one
 * page. SetHide and SetVisible change the hidden flag of definitions already in Properties, so
 * they only take effect after that list is filled.
 */
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;

namespace SOLLAVO.Core.Api.Models
{
    /// <summary>UI metadata of one entity set: its property definitions and where it is served.</summary>
    public class UIModel
    {
        public UIModel()
        {
            // Both lists start empty so definitions can be added right away.
            Properties = new List<PropertyDefinition>();
            CustomProperties = new List<CustomProperty>();
        }

        /// <param name="catchUrls">kept for the callers; the API reads no URLs itself</param>
        public UIModel(bool catchUrls, string entitySetName) : this()
        {
            EntitySetName = entitySetName;
        }

        public string Id { get; set; }
        public UIModelContextTypes ContextType { get; set; }
        public List<PropertyDefinition> Properties { get; set; }
        public List<CustomProperty> CustomProperties { get; set; }
        public string UseMode { get; set; }
        /// <summary>
        /// Newtonsoft.Json leaves Controller out when it serializes the model.
        /// </summary>
        [JsonIgnore]
        public object Controller { get; set; }
        public string OverrideApp { get; set; }
        public string ModuleKey { get; set; }
        public string ModuleNamespace { get; set; }
        public string EntityKey { get; set; }
        public string EntitySetName { get; set; }
        public string AreaAction { get; set; }
        public string ControllerAction { get; set; }
        public string PropertyKeyName { get; set; }
        public string SortBy { get; set; }
        public UIModelSortDirection SortDirection { get; set; }
        public string HeaderPartialView { get; set; }
        public string UIListFooter { get; set; }
        public bool ShowAutoSave { get; set; }

        public void SetHide(string propertyName)
        {
            // Matches by exact, case-sensitive name and hides every match; an unknown name changes
            // nothing. ToList gives the List.ForEach that applies the change.
            Properties.Where(p => p.PropertyName == propertyName).ToList().ForEach(p => p.IsHidden = true);
        }

        public void SetVisible(string propertyName)
        {
            Properties.Where(p => p.PropertyName == propertyName).ToList().ForEach(p => p.IsHidden = false);
        }
    }

    /// <summary>A UI model with the items of one page.</summary>
    public class UIModel<T> : UIModel
    {
        public UIModel() : base()
        {
            // Items starts empty, as the base lists do.
            Items = new List<T>();
        }

        public UIModel(bool catchUrls, string entitySetName) : base(catchUrls, entitySetName)
        {
            Items = new List<T>();
        }

        public List<T> Items { get; set; }
    }
}
