/*
 * A menu tree node with a title, key, optional parent and child items, plus string key/value
 * attributes. Both constructors start Children and Attributes as empty lists.
 */
using System.Collections.Generic;

namespace SOLLAVO.Core.Navigation
{
    public class MenuItem
    {
        public MenuItem()
        {
            Children = new List<MenuItem>();
            Attributes = new List<KeyValuePair<string, string>>();
        }

        public string Title { get; set; }

        public string Key { get; set; }

        public MenuItem Parent { get; set; }

        public List<MenuItem> Children { get; set; }

        public List<KeyValuePair<string, string>> Attributes { get; set; }

        /// <summary>
        /// Only sets Parent and does not add this item to parent.Children, so the caller must link
        /// both directions.
        /// </summary>
        public MenuItem(MenuItem parent)
        {
            this.Parent = parent;
            this.Children = new List<MenuItem>();
            this.Attributes = new List<KeyValuePair<string, string>>();
        }
    }
}
