/*
 * Keeps HelpItem objects in a string-keyed dictionary. Adding an existing key throws instead of
 * replacing the item, removing a missing key does nothing, and looking up a missing key returns
 * null.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Sollavo.Taxes
{
    public class HelpManager
    {
        readonly IDictionary<string, HelpItem> _items = new Dictionary<string, HelpItem>();

        public void AddHelpItem(string key, HelpItem item)
        {
            // The dictionary uses its default comparer, so keys are case-sensitive.
            if (_items.ContainsKey(key))
                throw new Exception("HelpManager already contains this key.");

            _items.Add(key, item);
        }

        public void RemoveHelpItem(string key)
        {
            _items.Remove(key);
        }

        public void ClearHelpItems()
        {
            _items.Clear();
        }

        public HelpItem HelpItem(string key)
        {
            HelpItem value = null;
            _items.TryGetValue(key, out value);
            return value;
        }
    }
}
