/*
 * Builds the SELECT for a column mapper that may chain to at most two joined tables, and maps
 * reader columns back to metadata keys. Row values are copied into ItemProviderMetadata with
 * numeric types widened. ColumnHelper pairs a reader column index with a key. RecordSetDisposer
 * closes a reader, and so its connection, at the end of a using block.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Sollavo.Core;
using Sollavo.Core.Metadata;
using Sollavo.Core.Values;
using Sollavo.Runtime.Structure.Forms.Common;

namespace Sollavo.Runtime.Structure.Forms.StoredFormset.LegacyBrasaren
{
	public class LegacyMetadataReaderHelper
	{
		public static string CreateSql(IMetdataKeysToLegacyColumnNames mapper)
		{
			var str = "Select ";
			// Column names are qualified with the table name only when there is a join.
			var where = mapper.JoinedWith == null ? "" : mapper.LegacyTableName + ".";
			foreach (var kvp in mapper.Pairs)
			{
				// Pairs with an empty column name are left out of the SELECT.
				if (!kvp.Value.IsEmpty())
				{
					str = str + where + kvp.Value + ", ";
				}
			}
			if (mapper.JoinedWith != null)
			{
				where = mapper.JoinedWith.LegacyTableName + ".";
				foreach (var kvp in mapper.JoinedWith.Pairs)
				{
					if (!kvp.Value.IsEmpty())
					{
						str = str + where + kvp.Value + ", ";
					}
				}
				if (mapper.JoinedWith.JoinedWith != null)
				{
					where = mapper.JoinedWith.JoinedWith.LegacyTableName + ".";
					foreach (var kvp in mapper.JoinedWith.JoinedWith.Pairs)
					{
						if (!kvp.Value.IsEmpty())
						{
							str = str + where + kvp.Value + ", ";
						}
					}
				}
			}
			// Drops the trailing ", " left by the last column.
			str = str.Remove(str.Length - 2, 2);
			// Nested joins in Jet SQL need parentheses around the first join. With A joined to B
			// the query ends "from (A INNER JOIN B ON A.id = B.id ) ".
			str = str + " from " + (mapper.JoinedWith != null ? "(" : "") + mapper.LegacyTableName;
			if (mapper.JoinedWith != null)
			{
				var thisIdPair = FindIdPair(mapper, ".Id");
				var thatIdPair = FindIdPair(mapper.JoinedWith, ".Id");
				str = str + " INNER JOIN " + mapper.JoinedWith.LegacyTableName + " ON " + mapper.LegacyTableName + "." + thisIdPair.Value + " = " + mapper.JoinedWith.LegacyTableName + "." + thatIdPair.Value + " ) ";
				if (mapper.JoinedWith.JoinedWith != null)
				{
					var otherIdPair = FindIdPair(mapper.JoinedWith.JoinedWith, ".Id");
					// The third table is joined on the first table's id column, not the second's.
					str = str + " INNER JOIN " + mapper.JoinedWith.JoinedWith.LegacyTableName + " ON " + mapper.LegacyTableName + "." + thisIdPair.Value + " = " + mapper.JoinedWith.JoinedWith.LegacyTableName + "." + otherIdPair.Value;
				}
			}
			return str;
		}

		public static void AddToItemProviderMetadata(IList<ColumnHelper> list, IDataReader rs, ItemProviderMetadata mdProvider)
		{
			foreach (var helper in list)
			{
				try
				{
					// Each column is read on its own try, so one failing column does not stop the
					// rest. Int16 is widened to Int32 and float to double. DBNull and any unlisted
					// type, such as DateTime, leave the key absent.
					var val = rs.GetValue(helper.Index);
					var type = val.GetType();
					if (type == typeof (string))
					{
						mdProvider[helper.Key] = (string) val;
					}
					else if (type == typeof (DBNull))
					{
						// null values are not stored
					}
					else if (type == typeof (Int16))
					{
						mdProvider[helper.Key] = (Int32)(Int16) val;
					}
					else if (type == typeof(Int32))
					{
						mdProvider[helper.Key] = (Int32) val;
					}
					else if (type == typeof(decimal))
					{
						mdProvider[helper.Key] = (decimal) val;
					}
					else if (type == typeof (double))
					{
						mdProvider[helper.Key] = (double) val;
					}
					else if (type == typeof (float))
					{
						mdProvider[helper.Key] = (double) (float) val;
					}
					else if (type == typeof (Boolean))
					{
						mdProvider[helper.Key] = (Boolean) val;
					}
				}
				catch
				{
				}
			}
		}

		public static ItemProviderMetadata CreateItemProviderMetadata(IList<ColumnHelper> list, IDataReader rs)
		{
			var metadata = new ItemProviderMetadata();
			AddToItemProviderMetadata(list, rs, metadata);
			return metadata;
		}

		public static List<ColumnHelper> CreateColumnHelper(IMetdataKeysToLegacyColumnNames mapper, IDataReader rs)
		{
			var list = new List<ColumnHelper>();
			CreateColumnHelper(mapper, rs, list);
			if (mapper.JoinedWith != null)
			{
				CreateColumnHelper(mapper.JoinedWith, rs, list);
				if (mapper.JoinedWith.JoinedWith != null)
				{
					CreateColumnHelper(mapper.JoinedWith.JoinedWith, rs, list);
				}
			}
			return list;
		}

		private static void CreateColumnHelper(IMetdataKeysToLegacyColumnNames mapper, IDataReader rs, IList<ColumnHelper> list)
		{
			foreach (var key in mapper.Pairs)
			{
				// Columns are matched by the plain name the reader reports, using the first match.
				// A key with no matching column gets no helper. Two keys whose tables share a
				// column name both get the first index.
				for (var index = 0; index < rs.FieldCount; index++)
				{
					if (rs.GetName(index) == key.Value)
					{
						list.Add(new ColumnHelper {Index = index, Key = key.Key});
						break;
					}
				}
			}
		}

		public static KeyValuePair<MetadataKey, string> FindIdPair(IMetdataKeysToLegacyColumnNames mapper, string key)
		{
			// When nothing matches, both Key and Value of the pair are null, and callers check
			// Key.
			var idPair = KeyValuePair.Create<MetadataKey, string>(null, null);
			foreach (var kvp in mapper.Pairs)
			{
				// Suffix match, in mapper order; the first hit wins.
				if (kvp.Key.Name.EndsWith(key))
				{
					idPair = kvp;
					break;
				}
			}
			return idPair;
		}
	}

	public class ColumnHelper
	{
		public int Index;
		public MetadataKey Key;
	}

	public class RecordSetDisposer : IDisposable
	{
		private readonly IDataReader _reader;

		public RecordSetDisposer(IDataReader reader)
		{
			_reader = reader;
		}

		public void Dispose()
		{
			if (_reader != null)
			{
				// Because Select opened the reader with CloseConnection, closing it also closes
				// its connection.
				LegacyDbReader.CloseRecordsetAndConnection(_reader);
			}
		}
	}
}
