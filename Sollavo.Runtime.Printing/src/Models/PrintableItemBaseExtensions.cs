/*
 * Extension methods that turn a tree of printable items into flat print sequences and apply saved
 * print settings to that tree. Groups recurse into their children, cycling sheets expand into
 * their instances and multi-page items expand into per-page items. Single items are returned as
 * they are by GetItems and cloned by Flatten. LoadPrintSettings walks the tree alongside a
 * PrintableItemModel, matching children by name or by packet name. It sets ShouldPrint on each
 * child and reorders the children. OrganizeStatePrintableItems merges consecutive state-level
 * items and gathers their children by state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Sollavo.Core;
using Sollavo.Runtime.Presentation;
using Sollavo.Runtime.Presentation.Layout;

namespace Sollavo.Runtime.Printing.Models
{
    public static class PrintableItemBaseExtensions
    {
        /// <summary>
        /// Expands groups only; cycling sheets and multi-page items stay as single entries, unlike
        /// Flatten.
        /// </summary>
        public static IEnumerable<IPrintableItemBase> FlattenGroups(this IEnumerable<IPrintableItemBase> source, Func<IPrintableItemBase, bool?> resolveSelection)
        {
            return source.SelectMany(i => i.FlattenGroup(resolveSelection));
        }

        public static IEnumerable<IPrintableItemBase> FlattenGroup(this IPrintableItemBase item, Func<IPrintableItemBase, bool?> resolveSelection)
        {
            // Only an explicit false prunes; a null resolver or a null answer keeps the item, and
            // for a group its whole subtree is still visited.
            if (resolveSelection != null && resolveSelection(item) == false) // Needed because visual representation may reverse parent node selection based on children node selections.
            {
                return Enumerable.Empty<IPrintableItemBase>();
            }

            // The group node itself is never returned, only its surviving leaf descendants.
            if (item is PrintableItemGroup)
            {
                return ((PrintableItemGroup)item).Items.SelectMany(i => i.FlattenGroup(resolveSelection));
            }
            return item.Return();
        }

        /// <summary>
        /// Expands one level only: group children are not recursed into, and multi-page items are
        /// paginated with the default layout.
        /// </summary>
        public static IEnumerable<IPrintableItemBase> GetItems(this IPrintableItemBase item)
        {
            if (item is PrintableItemGroup)
            {
                return (item as PrintableItemGroup).Items;
            }
            // The type checks run in this order, so a type matching more than one takes the first
            // branch.
            if (item is PrintableCyclingSheet)
            {
                return (item as PrintableCyclingSheet).ExpandCyclingInstances();
            }
            if (item is IMultiPagePrintableItem)
            {
                return (item as IMultiPagePrintableItem).CreatePrintableItems();
            }
            if (item is IPrintableItem)
            {
                return item.Return();
            }

            return Enumerable.Empty<IPrintableItemBase>();
        }


        public static IEnumerable<IPrintableItem> Flatten(this IEnumerable<IPrintableItemBase> source, IPrintLayout deviceLayout)
        {
            return source.SelectMany(i => i.Flatten(deviceLayout));
        }

        /// <summary>
        /// Recurses fully and passes the device layout down, so multi-page items are paginated for
        /// that device.
        /// </summary>
        public static IEnumerable<IPrintableItem> Flatten(this IPrintableItemBase item, IPrintLayout deviceLayout)
        {
            if (item is PrintableItemGroup)
            {
                return ((item as PrintableItemGroup).Items).SelectMany(i => i.Flatten(deviceLayout));
            }
            if (item is PrintableCyclingSheet)
            {
                return (item as PrintableCyclingSheet).ExpandCyclingInstances().SelectMany(i => i.Flatten(deviceLayout));
            }
            if (item is IMultiPagePrintableItem)
            {
                return (item as IMultiPagePrintableItem).CreatePrintableItems(deviceLayout);
            }
            if (item is IPrintableItem)
            {
                // Single items are cloned here, whereas GetItems returns them as they are.
                return (item as IPrintableItem).Clone().Return();
            }

            return Enumerable.Empty<IPrintableItem>();
        }

        /// <summary>
        /// Letter-like categories share one packet name per agency level. A Bill at State level
        /// gives "Client Letter State". A Bill at any other level outside Federal, State and Local,
        /// or an item of another category, falls back to its Name.
        /// </summary>
        public static string GetPrintPacketName(this IPrintableItemBase item)
        {
            if (item.PageCategory == PageCategory.Notice ||
                item.PageCategory == PageCategory.Bill ||
                item.PageCategory == PageCategory.Summary ||
                item.PageCategory == PageCategory.Pay ||
                item.PageCategory == PageCategory.FinancialInstitution)
            {
                if (item.AgencyType == FormAgencyLevel.Federal)
                {
                    return "Client Letter";
                }
                if (item.AgencyType == FormAgencyLevel.State || item.AgencyType == FormAgencyLevel.Local)
                {
                    return "Client Letter State";
                }
            }

            return item.Name;
        }

        /// <summary>
        /// Items without watermark support are left unchanged; the same item is returned so calls
        /// can be chained.
        /// </summary>
        public static IPrintableItemBase SetCustomWatermark(this IPrintableItemBase item, LayedOutTextWatermark customWatermark)
        {
            var printableWatermarkSupport = item as IPrintableWatermarkSupport;
            if (printableWatermarkSupport != null)
            {
                printableWatermarkSupport.CustomWatermark = customWatermark;
            }
            return item;
        }

        public static void LoadPrintSettings(this IPrintableItemBase item, PrintableItemModel model, Func<IPrintableItemBase, bool?> resolveShouldPrint)
        {
            PrintableItemGroup printableItemGroup = item as PrintableItemGroup;
            // Only groups carry children to configure; a leaf returns at once.
            if (printableItemGroup == null)
            {
                return;
            }

            // Incremented before use, so the first child sees 1; it becomes the sort key of a
            // group with no matching model node.
            int index = 0;
            // The projection is lazy; it, and its index counter, runs once when the ordered
            // result is materialized into Items below.
            IEnumerable<PrintableItemAdapter> itemsWithOrders = printableItemGroup.Items.Select(i =>
            {
                index++;
                var itemgroup = i as PrintableItemGroup;
                // Looks up by exact name first, then by packet name, so several letter items can
                // share one "Client Letter" node.
                var iModel = model == null ? null : (model.GetChild(i.Name) ?? model.GetChild(i.GetPrintPacketName()));

                // An unmatched leaf takes the parent node's IsChecked, else the resolver, else
                // keeps its value. resolveShouldPrint is called without a null check, so it must
                // be non-null whenever this path is reached. Its Order stays 0. Children A
                // (unmatched leaf), B (model Order 2) and group G (unmatched, third) sort to keys
                // 0, 2, 3, giving A, B, G.
                if (itemgroup == null && iModel == null)
                {
                    i.ShouldPrint = (model != null && model.IsChecked != null ? model.IsChecked.Value : resolveShouldPrint(i)) ?? i.ShouldPrint;
                    return new PrintableItemAdapter { Inner = i };
                }
                if (itemgroup != null)
                {
                    // A group already switched off stays off; the model can switch an enabled
                    // group off but never back on.
                    if (itemgroup.ShouldPrint)
                    {
                        itemgroup.ShouldPrint = (iModel != null && iModel.IsChecked != null ? iModel.IsChecked.Value : itemgroup.ShouldPrint);
                    }
                    // Recurses with the matched node, possibly null, so children of an unmatched
                    // group fall back to the resolver.
                    itemgroup.LoadPrintSettings(iModel, resolveShouldPrint);
                    return new PrintableItemAdapter { Order = iModel != null ? iModel.Order : index, Inner = itemgroup };
                }
                // Here iModel is non-null; its IsChecked wins, then the resolver, then the current
                // value.
                i.ShouldPrint = (iModel.IsChecked != null ? iModel.IsChecked.Value : (resolveShouldPrint(i) ?? i.ShouldPrint));
                return new PrintableItemAdapter { Order = iModel.Order, Inner = i };
            });

            // Materializing runs the projection and its side effects once; OrderBy is stable, so
            // equal keys keep their original order.
            printableItemGroup.Items = itemsWithOrders.OrderBy(c => c.Order).Select(c => c.Inner).ToList();
        }

        /// <summary>
        /// Consecutive state-level items are merged into one run of their children. Within that
        /// run, children are gathered by state code in order of each state's first appearance.
        /// Non-group children share the empty key. For example, g1 (CA), x, g2 (NY), g3 (CA) become
        /// g1, g3, x, g2. Other runs pass through, expanded one level.
        /// </summary>
        public static IEnumerable<IPrintableItemBase> OrganizeStatePrintableItems(this IEnumerable<IPrintableItemBase> itemsToPrint)
        {
            var organizedItems = GroupStatePrintableItems(itemsToPrint).SelectMany(groupedItems =>
            {
                if (groupedItems.Key == FormAgencyLevel.State)
                {
                    return groupedItems.Value.Select(item => new { item, state = item is PrintableItemGroup ? (item as PrintableItemGroup).Agency.State : string.Empty })
                                             .GroupBy(b => b.state, b => b.item)
                                             .SelectMany(itemsByState => itemsByState, (itemsByState, itemInGroup) => itemInGroup);
                }

                return groupedItems.Value;
            });

            return organizedItems;
        }

        /// <summary>
        /// Splits the sequence into runs by agency level; only State items merge with a preceding
        /// State item, so other items each form their own run. Levels Federal, State, State, Local
        /// give three runs. Empty input still yields one empty run with the default level.
        /// </summary>
        private static IEnumerable<KeyValuePair<FormAgencyLevel, IEnumerable<IPrintableItemBase>>> GroupStatePrintableItems(IEnumerable<IPrintableItemBase> itemsToPrint)
        {
            var lastAgencyType = default(FormAgencyLevel);
            var items = new List<IPrintableItemBase>();

            foreach (IPrintableItemBase itemToPrint in itemsToPrint)
            {
                if (itemToPrint.AgencyType == FormAgencyLevel.State && itemToPrint.AgencyType == lastAgencyType)
                {
                    items.AddRange(itemToPrint.GetItems());
                }
                else
                {
                    // Skips empty runs, such as the starting list before the first item.
                    if (items.Any())
                    {
                        yield return new KeyValuePair<FormAgencyLevel, IEnumerable<IPrintableItemBase>>(lastAgencyType, items);
                    }

                    items = new List<IPrintableItemBase>(itemToPrint.GetItems());
                    lastAgencyType = itemToPrint.AgencyType;
                }
            }

            yield return new KeyValuePair<FormAgencyLevel, IEnumerable<IPrintableItemBase>>(lastAgencyType, items);
        }

        /// <summary>
        /// Pairs a child with its sort key while LoadPrintSettings reorders a group.
        /// </summary>
        private class PrintableItemAdapter : IHasInner<IPrintableItemBase>
        {
            public int Order { get; set; }
            public IPrintableItemBase Inner { get; set; }
        }
    }
}
