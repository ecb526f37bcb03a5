/*
 * Places controls into a menu by a numeric rank kept in each control's Tag, which is either a
 * float or a string parsed as one. A new item goes before the first existing item with the lowest
 * rank strictly above its own, or at the end when none ranks higher. Its Tag then records its
 * rank, so later insertions are ordered against it. The Find helpers return the first MenuItem
 * matching a name or header, or null.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using Gibraltar.Agent;

namespace Sollavo.Infrastructure.UI
{

    public static class MenuItemInserter
    {
        public static int? FindIndexToInsert(IEnumerable<Control> menuItems, float desiredRank)
        {
            var itemList = menuItems.ToList();
            if (!itemList.Any()) return null;

            // parsedFloat is shared across the query. For a string Tag, TryParse fills it in the
            // Where and the next Select reads it for the same item, which works because the
            // pipeline streams one item at a time. A Tag that is neither a float nor a parsable
            // string leaves the item unranked, and it is left out of the choice.
            float parsedFloat = 0f;
            var withRank = itemList
                           .OfType<Control>()
                           .Select(item => new
                           {
                               item,
                               tagRank = item.Tag as float?,
                           })
                           .Where(d => d.tagRank.HasValue || float.TryParse(d.item.Tag as string, out parsedFloat))
                           .Select(d => new 
                           { 
                               item = d.item, 
                               rank = d.tagRank ?? parsedFloat,
                           })
                           .Where(d => d.rank > desiredRank)
                           .Select(d => new 
                           { 
                               d.item, 
                               d.rank 
                           })
                           .ToList();
            // For ranks 1, 3 and 5 and a desired rank of 4, the item ranked 5 is chosen. A desired
            // rank of 5 or more finds none, so the caller appends, and equal ranks end up after
            // the existing ones.
            if (!withRank.Any()) return null;

            var target = withRank.MinByWithTies(entry => entry.rank).First().item;

            // The index is into the full list, counting ranked and unranked items alike.
            return itemList.IndexOf(target);
        }

        public static void InsertMenuItemIntoList(ItemCollection menuItems, Control newMenuItem, float desiredPosition)
        {
            // An item that already has a parent is logged as an error and is not inserted.
            if (newMenuItem.Parent != null)
            {
                Log. Error( new System.InvalidOperationException("Element already has a logical parent. It must be detached from the old parent before it is attached to a new one."), "InsertMenuItemIntoList", $"{(newMenuItem is MenuItem item1 ? item1.Header.ToString().Replace("_", string.Empty) : newMenuItem.GetType().Name)} already has a logical parent", $"{(newMenuItem.Parent is MenuItem item ? item.Header.ToString().Replace("_", string.Empty) : (newMenuItem.Parent as Control)?.Name ?? newMenuItem.Parent?.GetType().Name)} is already the logical parent of the {(newMenuItem is MenuItem item2 ? item2.Header.ToString().Replace("_", string.Empty) : newMenuItem.GetType().Name)} menu. It must first be removed from {(newMenuItem.Parent is MenuItem item3 ? item3.Header.ToString().Replace("_", string.Empty) : (newMenuItem.Parent as Control)?.Name ?? newMenuItem.Parent?.GetType().Name)} before is can be added to a different menu." );
                return;
            }

            var index = FindIndexToInsert(menuItems.OfType<Control>(), desiredPosition);
            newMenuItem.Tag = desiredPosition;

            if (!index.HasValue)
            {
                menuItems.Add(newMenuItem);
                return;
            }

            
            menuItems.Insert(index.Value, newMenuItem);
        }

        public static void InsertMenuItemIntoList(IList<Control> menuItems, Control newMenuItem, float desiredPosition)
        {
            var index = FindIndexToInsert(menuItems, desiredPosition);
            newMenuItem.Tag = desiredPosition;

            if (!index.HasValue)
            {
                menuItems.Add(newMenuItem);
                return;
            }


            menuItems.Insert(index.Value, newMenuItem);
        }

        public static MenuItem FindMenuItemByName(IEnumerable<Control> menuItems, string menuName)
        {
            return menuItems.OfType<MenuItem>().FirstOrDefault(m => m.Name == menuName);
        }

        public static MenuItem FindMenuItemByHeader(IEnumerable<Control> menuItems, string menuHeader)
        {
            // Every MenuItem checked before a match must have a non-null Header, since ToString is
            // called on it.
            return menuItems.OfType<MenuItem>().FirstOrDefault(m => m.Header.ToString() == menuHeader);
        }

        public static MenuItem FindMenuItemByHeader(ItemCollection menuItems, string menuHeader)
        {
            return menuItems.OfType<MenuItem>().FirstOrDefault(m => m.Header.ToString() == menuHeader);
        }
    }
}
