/*
 * Builds, stores, reads and removes user lists, each a DataTable plus column definitions resolved
 * into formats. A list is packed into one enhanced Variant: its Value holds the XML-serialized
 * column data, and its ExtraData holds the table's XML with schema. Lists sit either under plain
 * metadata keys on a cell or as entries under the InArray keys. Each InArray entry is tagged with
 * an intersection string that links it to its print flag and its type. Stored column data becomes
 * CustomUserColumn objects only through GetColumns and the caller's resolver.
 */
using Sollavo.Core.Layout;
using Sollavo.Core.Metadata;
using Sollavo.Core.Values;
using Sollavo.Runtime.Calculation.Values;
using Sollavo.Runtime.Calculation.Values.Tables;
using Sollavo.Runtime.Presentation;
using Sollavo.Runtime.Structure.Forms;
using Sollavo.Runtime.Structure.Forms.Active;
using Sollavo.Runtime.Structure.Forms.Client;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Reactive;
using System.Reactive.Linq;
using System.Xml.Serialization;

namespace Sollavo.Runtime.Controls.Datagrid.UserLists
{
    public class UserListManager
    {
        /// <summary>
        /// Format strings handed to the resolver: the text one for Description columns, the number
        /// one for the itemized Total column.
        /// </summary>
        const string TextValueFormat = "[N>0?'0',N<0?-_?\"\",N=0?\"\"]";
        const string NumberValueFormat = "[N?'#,##0']";

        /// <summary>
        /// Returns one Description column with no width and a single blank row; AcceptChanges marks
        /// that row Unchanged, so the new table reports no pending edits. Every DataTable column is
        /// string-typed whatever its format.
        /// </summary>
        public static Tuple<DataTable, IEnumerable<CustomUserColumn>> CreateTextList(ICustomUserListFormatResolver resolver)
        {
            var cols = GetColumns(new List<CustomUserColumnData>() 
            { 
                new CustomUserColumnData() { Header="Description", ValueFormat = TextValueFormat }
            }, resolver);

            using (var t = new DataTable("Unnamed Text List")) 
            {
                foreach (var col in cols)
                    t.Columns.Add(col.Header, typeof(string));

                t.Rows.Add(t.NewRow());
                t.AcceptChanges();
                return new Tuple<DataTable, IEnumerable<CustomUserColumn>>(t, cols);
            }
        }

        /// <summary>
        /// Same shape as CreateTextList but with Description at width 450 and Total at width 100,
        /// the latter flagged so GetListTotal sums it.
        /// </summary>
        public static Tuple<DataTable, IEnumerable<CustomUserColumn>> CreateItemizedList(ICustomUserListFormatResolver resolver)
        {
            var cols = GetColumns(new List<CustomUserColumnData>()
            {
                new CustomUserColumnData() { Header="Description", ValueFormat = TextValueFormat, Width = 450 },
                new CustomUserColumnData() { Header="Total", ValueFormat = NumberValueFormat, IsTotalColumn = true, Width = 100 },
            }, resolver);

            using (var t = new DataTable("Unnamed Itemized List"))
            {
                foreach (var col in cols)
                    t.Columns.Add(col.Header, typeof(string));

                t.Rows.Add(t.NewRow());
                t.AcceptChanges();
                return new Tuple<DataTable, IEnumerable<CustomUserColumn>>(t, cols);
            }
        }

        /// <summary>
        /// The columns go in as Value and the table goes in as ExtraData, and every loader reads
        /// the two halves in that order. WriteSchema keeps the column names and types in the table
        /// XML.
        /// </summary>
        public static Variant SaveListToVariant(DataTable table, IEnumerable<CustomUserColumn> cols)
        {
            using (var s = new MemoryStream())
            using (var b = new MemoryStream())
            {
                var serializer = new XmlSerializer(typeof(List<CustomUserColumnData>));
                serializer.Serialize(b, cols.Select(c => new CustomUserColumnData(c)).ToList());
                var sw = new StreamWriter(s);
                table.WriteXml(sw, XmlWriteMode.WriteSchema);
                return Variant.CreateEnhancedValue(b.ToArray(), s.ToArray());
            }
        }

        /// <summary>
        /// Reverses SaveListToVariant. A null, empty, unset or non-enhanced Variant gives null
        /// rather than an exception.
        /// </summary>
        public static Tuple<DataTable, IEnumerable<CustomUserColumn>> LoadListFromVariant(Variant value, ICustomUserListFormatResolver resolver)
        {
            if (value == null || value.IsEmpty || value.IsUnset || !value.IsEnhancedValue)
                return null;

            // read stored saved data. Has to be array 
            var s = new MemoryStream(value.AsEnhancedValue.Value.AsByteArray);
            // The Value stream is opened outside any using block, so this finally disposes it
            // whether deserializing succeeds or throws.
            try
            {
                using (var b = new MemoryStream(value.AsEnhancedValue.ExtraData.AsByteArray))
                {
                    IEnumerable<CustomUserColumnData> cols = null;
                    var serializer = new XmlSerializer(typeof(List<CustomUserColumnData>));
                    cols = serializer.Deserialize(s) as IEnumerable<CustomUserColumnData>;
                    using (var ds = new DataSet())
                    {
                        // Only the first table in the stored XML is returned; Tables[0] throws if
                        // the XML produced none.
                        ds.ReadXml(b);
                        using (var t = ds.Tables[0])
                            return new Tuple<DataTable, IEnumerable<CustomUserColumn>>(t, GetColumns(cols, resolver));
                    }
                }
            }
            finally
            {
                if (s != null)
                    s.Dispose();
            }
        }

        /// <summary>
        /// Each of the three items passes both its plain key and its InArray key to
        /// CellMetadataHelper. The type is stored as an int, which GetUserListType reads back with
        /// AsInt32.
        /// </summary>
        public static void SaveToCurrentCell(IHasSelectedActiveModelCell viewModel, bool shouldPrint, UserListType userListType, DataTable table, IEnumerable<CustomUserColumn> cols)
        {
            CellMetadataHelper.SetCurrentCellVariantMetadata(viewModel, StandardRuntimeMetadata.UserListData, StandardRuntimeMetadata.UserListDataInArray, SaveListToVariant(table, cols));
            CellMetadataHelper.SetCurrentCellMetadata(viewModel, StandardRuntimeMetadata.UserListCanPrint, StandardRuntimeMetadata.UserListCanPrintInArray, shouldPrint);
            CellMetadataHelper.SetCurrentCellVariantMetadata(viewModel, StandardRuntimeMetadata.UserListType, StandardRuntimeMetadata.UserListTypeInArray, (int)userListType);
        }

        /// <summary>
        /// A null sheet is a no-op. If the helper sees a user list on the current cell, it removes
        /// all three items; otherwise a plain UserListData on the selected cell falls back to the
        /// obsolete Remove.
        /// </summary>
        public static void RemoveFromCurrentCell(IHasSelectedActiveModelCell sheet)
        {
            if (sheet == null)
                return;

            if (CellMetadataHelper.IsCurrentCellUserList(sheet))
            {
                CellMetadataHelper.RemoveCurrentCellMetadata(sheet, StandardRuntimeMetadata.UserListData, StandardRuntimeMetadata.UserListDataInArray);
                CellMetadataHelper.RemoveCurrentCellMetadata(sheet, StandardRuntimeMetadata.UserListCanPrint, StandardRuntimeMetadata.UserListCanPrintInArray);
                CellMetadataHelper.RemoveCurrentCellMetadata(sheet, StandardRuntimeMetadata.UserListType, StandardRuntimeMetadata.UserListTypeInArray);
            }
            else if (sheet.SelectedActiveModelCell.Metadata.HasValue(StandardRuntimeMetadata.UserListData))
                UserListManager.Remove(sheet.SelectedActiveModelCell);
        }

        /// <summary>
        /// The helper supplies the Variant; LoadListFromVariant turns a missing or non-enhanced
        /// value into null.
        /// </summary>
        public static Tuple<DataTable, IEnumerable<CustomUserColumn>> LoadFromCurrentCell(IHasSelectedActiveModelCell viewModel, ICustomUserListFormatResolver resolver)
        {
            return LoadListFromVariant(CellMetadataHelper.GetCurrentCellVariantMetadata(viewModel, StandardRuntimeMetadata.UserListData, StandardRuntimeMetadata.UserListDataInArray), resolver);
        }

        /// <summary>
        /// Gives null for a null cell or a UserListCanPrint that is absent or not a bool. Otherwise
        /// it returns (print flag, table, columns), with the table and columns taken from Load on
        /// the plain key.
        /// </summary>
        [Obsolete("GetShouldPrintAndUserListTableValues does not return user lists on special cells; consider GetUserListsFromCell to get all lists assiciated with a cell")]
        public static Tuple<bool, DataTable, IEnumerable<CustomUserColumn>> GetShouldPrintAndUserListTableValues(IHasMetadata cell, ICustomUserListFormatResolver resolver)
        {
            if (cell == null)
                return null;

            var prop = cell.Metadata.GetMetadataValue(StandardRuntimeMetadata.UserListCanPrint);
            if (prop == null || !prop.Value.IsBool)
                return null;

            var loaded = Load(cell, resolver);
            return new Tuple<bool, DataTable, IEnumerable<CustomUserColumn>>(prop.Value.AsBool, loaded.Item1, loaded.Item2);
        }

        /// <summary>
        /// The plain-key list comes first when present, then each InArray list. An array list
        /// prints only if its intersection also appears under UserListCanPrintInArray, and that
        /// part is decoded lazily as the result is enumerated.
        /// </summary>
        public static IEnumerable<Tuple<bool, DataTable, IEnumerable<CustomUserColumn>>> GetUserListsFromCell(ICell cell, ICustomUserListFormatResolver resolver)
        {
            var cellData = GetShouldPrintAndUserListTableValues(cell, resolver);
            var arrayData = LoadListFromArray(cell.Metadata, resolver);

            return (cellData != null ? EnumerableEx.Return(cellData) : Enumerable.Empty<Tuple<bool, DataTable, IEnumerable<CustomUserColumn>>>())
                .Concat(arrayData.Select(tuple => new Tuple<bool, DataTable, IEnumerable<CustomUserColumn>>(
                    GetShouldPrintFromArray(cell.Metadata, tuple.Item1),
                    tuple.Item2,
                    tuple.Item3
                    )));
        }

        /// <summary>
        /// Sheets are read only through the InArray keys; plain keys on the sheet are ignored.
        /// </summary>
        public static IEnumerable<Tuple<bool, DataTable, IEnumerable<CustomUserColumn>>> GetUserListsFromSheet(IHasMetadata sheet, ICustomUserListFormatResolver resolver)
        {
            return LoadListFromArray(sheet.Metadata, resolver).Select(tuple => new Tuple<bool, DataTable, IEnumerable<CustomUserColumn>>(
                    GetShouldPrintFromArray(sheet.Metadata, tuple.Item1),
                    tuple.Item2,
                    tuple.Item3
                    ));
        }

        /// <summary>
        /// An array list's print flag is stored as presence: a listed intersection means printable,
        /// absence means not.
        /// </summary>
        static bool GetShouldPrintFromArray(IMetadata metaData, string intersection)
        {
            return CellMetadataHelper.DoesIntersectionExist(metaData, StandardRuntimeMetadata.UserListCanPrintInArray, intersection);
        }

        /// <summary>
        /// Iterator, so nothing runs until the result is enumerated. Null metadata, or a missing or
        /// unset key, yields nothing, and so does a non-list value. Each entry used is an enhanced
        /// value: its Value is the intersection string, and its ExtraData is itself laid out like
        /// SaveListToVariant (columns, table). Other entries are skipped.
        /// </summary>
        public static IEnumerable<Tuple<string, DataTable, IEnumerable<CustomUserColumn>>> LoadListFromArray(IMetadata metaData, ICustomUserListFormatResolver resolver)
        {
            if (metaData != null)
            {
                if (!metaData.HasValue(StandardRuntimeMetadata.UserListDataInArray))
                    yield break;

                var values = metaData.GetValue(StandardRuntimeMetadata.UserListDataInArray);
                if (!values.IsUnset)
                {
                    if (!values.IsValueList)
                        yield break;

                    foreach (var value in values.AsValueList)
                    {
                        if (value.IsEnhancedValue)
                        {
                            var extraData = value.AsEnhancedValue.ExtraData;
                            var intersection = value.AsEnhancedValue.Value.AsString;
                            if (extraData.IsEnhancedValue)
                            {
                                var enhancedValue = extraData.AsEnhancedValue;
                                using (var s = new MemoryStream(enhancedValue.Value.AsByteArray))
                                using (var b = new MemoryStream(extraData.AsEnhancedValue.ExtraData.AsByteArray))
                                {
                                    IEnumerable<CustomUserColumnData> cols = new XmlSerializer(typeof(List<CustomUserColumnData>)).Deserialize(s) as IEnumerable<CustomUserColumnData>;
                                    using (var ds = new DataSet())
                                    {
                                        ds.ReadXml(b);
                                        using (var t = ds.Tables[0])
                                        {
                                            // Because the yield sits inside the using blocks, this
                                            // entry's streams, DataSet and table are disposed only
                                            // when the caller advances or stops enumerating.
                                            yield return Tuple.Create(intersection, t, GetColumns(cols, resolver));
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// An unset value or missing metadata gives defaultType. Otherwise the int is cast
        /// unchecked, so a stored 7 becomes (UserListType)7 even with no such member.
        /// </summary>
        public static UserListType GetUserListType(IHasMetadata cell, UserListType defaultType)
        {
            if (cell == null || cell.Metadata == null || cell.Metadata is NullMetadata)
                return defaultType;

            // get "master" value. will be set when opening saved document.
            var variant = cell.Metadata.GetValue(StandardRuntimeMetadata.UserListType);
            if (variant.IsUnset)
                return defaultType;

            return (UserListType)variant.AsInt32;
        }

        /// <summary>
        /// A null variant returns empty too, because null?.IsUnset is null and null != false is
        /// true. Entries that are not enhanced, or whose ExtraData is not an Int32, are dropped.
        /// Duplicates are kept, and the query is deferred.
        /// </summary>
        public static IEnumerable<KeyValuePair<string, UserListType>> GetUserListTypeFromArray(IHasMetadata cell)
        {
            if (cell?.Metadata is null || cell.Metadata is NullMetadata)
                return Enumerable.Empty<KeyValuePair<string, UserListType>>();

            var variant = cell.Metadata.GetValue(StandardRuntimeMetadata.UserListTypeInArray);
            if (variant?.IsUnset != false || variant.IsEmpty || !variant.IsValueList)
                return Enumerable.Empty<KeyValuePair<string, UserListType>>();
            
            return variant.AsValueList
                .Where(v => v.IsEnhancedValue)
                .Select(v => v.AsEnhancedValue)
                .Where(v => v.ExtraData.IsInt32)
                .Select(v => new KeyValuePair<string, UserListType>(v.Value.AsString, (UserListType)v.ExtraData.AsInt32));
        }

        /// <summary>
        /// Renames IsTotalColumn to IsLinkedTotalColumn and resolves the format string into
        /// SelectedFormat. The Select is deferred, so each enumeration calls the resolver again and
        /// builds new column objects.
        /// </summary>
        public static IEnumerable<CustomUserColumn> GetColumns(IEnumerable<CustomUserColumnData> colData, ICustomUserListFormatResolver resolver)
        {
            return colData.Select(cd => new CustomUserColumn() { Header = cd.Header, IsLinkedTotalColumn = cd.IsTotalColumn, Width = cd.Width, SelectedFormat = resolver.GetValueFormat(cd.ValueFormat) });
        }

        /// <summary>
        /// Sums numeric cells in columns flagged IsLinkedTotalColumn across every row; unset, blank
        /// and non-numeric cells are skipped, and an empty table gives 0. For example, Total cells
        /// of 12, blank and 3.5 give 15.5.
        /// </summary>
        public static double GetListTotal(IDetailTable table)
        {
            var enumerator = table.Data.DataView.SourceCollection.GetEnumerator();
            var total = 0d;
            while (enumerator.MoveNext())
            {
                var row = enumerator.Current as DetailRowView;
                // GetValue takes 1-based column positions, so i starts at 1 and ElementAt uses i -
                // 1 for the matching column.
                for (int i = 1; i <= table.Columns.Count(); i++)
                {
                    if (table.Columns.ElementAt(i - 1).IsLinkedTotalColumn)
                    {
                        ITableElement element = row.GetValue(row.Index, i);
                        if (element.Value.IsSet && !string.IsNullOrWhiteSpace(element.Value.AsString) && element.Value.IsNumeric)
                            total += element.Value.AsDouble;
                    }
                }
            }

            return total;
        }

        /// <summary>
        /// Clears the element's override and deletes only the plain keys, leaving InArray entries
        /// in place. A null element or null metadata does nothing.
        /// </summary>
        [Obsolete("Remove doesn't work for cells in expanding sections; consider RemoveFromCurrentCell instead.")]
        public static void Remove(IRuntimeElement element)
        {
            if (element == null || element.Metadata == null) return;

            element.ClearOverride();
            var metaData = element.Metadata;
            // set NULL to master data in cell
            metaData.DeleteValue(StandardRuntimeMetadata.UserListType);
            metaData.DeleteValue(StandardRuntimeMetadata.UserListData);
            metaData.DeleteValue(StandardRuntimeMetadata.UserListCanPrint);
        }

        /// <summary>
        /// Returns false, with a null descriptor, only when col is null. A missing Id becomes
        /// Guid.Empty, and IsTotalable is false without a resolver.
        /// </summary>
        public static bool TryGetColDescriptor(CustomUserColumn col, IDetailGridColumnTotalableResolver isTotalableResolver, out IColumnDescriptor descriptor)
        {
            descriptor = null;
            if (col == null)
                return false;

            // Width uses the column's own value when set. Otherwise a format whose Description
            // contains "Text" (case-sensitive) gets 300 and any other gets 138, while the itemized
            // Description column keeps its 450.
            descriptor = new DetailColumnDescriptor()
            {
                Id = col.Id ?? Guid.Empty,
                DisplayMember = col.Header,
                FriendlyName = col.Header,
                CellFormat = col.SelectedFormat.CellFormat,
                Headers = new[] { col.Header, "", "" },
                ValueFormat = col.SelectedFormat.ValueFormat,
                Width = col.Width != null ? col.Width.GetValueOrDefault() : col.SelectedFormat.Description.Contains("Text") ? 300 : 138,
                Name = col.Header,
                ViewPosId = col.SelectedFormat.Position,
                IsLinkedTotalColumn = col.IsLinkedTotalColumn,
                ColumnDescriptors = Enumerable.Empty<IColumnDescriptor>(),
                IsTotalable = isTotalableResolver != null && isTotalableResolver.IsTotalableValueFormat(col.SelectedFormat.ValueFormat)
            };
            return true;
        }

        /// <summary>
        /// Writes only the plain keys, in SaveListToVariant's Value/ExtraData layout. The print
        /// flag is stored as a bool and the type as an int, matching their readers. Null metadata
        /// is a no-op.
        /// </summary>
        static void Save(IMetadata metaData, bool shouldPrint, UserListType userListType, DataTable table, IEnumerable<CustomUserColumn> cols)
        {
            if (metaData == null) return;
            // Save it to metadata, too.
            using (var s = new MemoryStream())
            using (var b = new MemoryStream())
            {
                var serializer = new XmlSerializer(typeof(List<CustomUserColumnData>));
                serializer.Serialize(b, cols.Select(c => new CustomUserColumnData(c)).ToList());
                var sw = new StreamWriter(s);
                table.WriteXml(sw, XmlWriteMode.WriteSchema);
                metaData.SetValue(StandardRuntimeMetadata.UserListData, Variant.CreateEnhancedValue(b.ToArray(), s.ToArray()));
                metaData.SetValue(StandardRuntimeMetadata.UserListCanPrint, Variant.Create(shouldPrint));
                metaData.SetValue(StandardRuntimeMetadata.UserListType, Variant.Create((int)userListType));
            }
        }

        /// <summary>
        /// The public Save and Load overloads only adapt their argument to IMetadata.
        /// </summary>
        public static void Save(IHasMetadata hasMetaData, bool shouldPrint, UserListType userListType, DataTable table, IEnumerable<CustomUserColumn> cols)
        {
            Save(hasMetaData.Metadata, shouldPrint, userListType, table, cols);
        }

        public static void Save(IMetadataItemProvider metadataItemProvider, bool shouldPrint, UserListType userListType, DataTable table, IEnumerable<CustomUserColumn> cols)
        {
            Save(metadataItemProvider.AsMetadata(), shouldPrint, userListType, table, cols);
        }

        /// <summary>
        /// Null metadata or an unset UserListData gives null; otherwise Value decodes as columns
        /// and ExtraData as the table, reversing Save.
        /// </summary>
        static Tuple<DataTable, IEnumerable<CustomUserColumn>> Load(IMetadata metaData, ICustomUserListFormatResolver resolver)
        {
            if (metaData == null)
            {
                return null;
            }
            var enhanceValue = metaData.GetValue(StandardRuntimeMetadata.UserListData);
            if (enhanceValue.IsUnset)
            {
                return null;
            }
            // read stored saved data. 
            using (var s = new MemoryStream(enhanceValue.AsEnhancedValue.Value.AsByteArray))
            using (var b = new MemoryStream(enhanceValue.AsEnhancedValue.ExtraData.AsByteArray))
            {
                IEnumerable<CustomUserColumnData> cols = null;
                var serializer = new XmlSerializer(typeof(List<CustomUserColumnData>));
                cols = serializer.Deserialize(s) as IEnumerable<CustomUserColumnData>;
                using (var ds = new DataSet())
                {
                    ds.ReadXml(b);
                    using (var t = ds.Tables[0])
                        return new Tuple<DataTable, IEnumerable<CustomUserColumn>>(t, GetColumns(cols, resolver));
                }
            }
        }

        public static Tuple<DataTable, IEnumerable<CustomUserColumn>> Load(IHasMetadata hasMetaData, ICustomUserListFormatResolver resolver)
        {
            return Load(hasMetaData.Metadata, resolver);
        }
        
        public static Tuple<DataTable, IEnumerable<CustomUserColumn>> Load(IMetadataItemProvider metadataItemProvider, ICustomUserListFormatResolver resolver)
        {
            return Load(metadataItemProvider.AsMetadata(), resolver);
        }
    }
}
