/*
 * Loads item descriptors from a legacy database table, either the row for one primary key or every
 * row. The column mapper supplies the select statement, the key column and whether the key is a
 * string or hashed. Each row's metadata is read through column helpers, and its key value becomes
 * a Guid that serves as the descriptor's id.
 */
using Sollavo.Core.Collections;
using Sollavo.Core.Metadata;
using Sollavo.Core.Storage;
using Sollavo.Core.Values;
using Sollavo.Runtime.Structure.Forms.StoredFormset.LegacyBrasaren;
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;

namespace Sollavo.Runtime.Structure.Generic.StoredItem.LegacyBrasaren
{
	public class LegacyItemMetadataReader
	{
		readonly LegacyDbReader _reader;
		readonly LegacyDbContext _dbContext;

		readonly IMetdataKeysToLegacyColumnNames _mapper;

		readonly KeyValuePair<MetadataKey, string> _idPair;

		public LegacyItemMetadataReader(LegacyDbContext dbContext, IMetdataKeysToLegacyColumnNames tableDescription)
		{
			_dbContext = dbContext;
			_reader = new LegacyDbReader(_dbContext);
			_mapper = tableDescription;

			// The pair links the id metadata key to its column name. Without it the reader can
			// build neither the WHERE clause nor descriptor ids, so construction fails.
			_idPair = LegacyMetadataReaderHelper.FindIdPair(_mapper, "Id");

			if (null == _idPair.Key)
				throw new Exception("LegacyItemMetadataReader requires a key.");
		}

		public IStoredItemDescriptor ReadId(Variant id)
		{
			IStoredItemDescriptor result = null;
			var list = new List<IStoredItemDescriptor>();

			// String keys are quoted in the SQL literal and numeric ones are not. A numeric id
			// that doesn't parse as an invariant-culture double, such as "abc", returns null
			// before any query runs, while "12.5" passes.
			var quote = _mapper.PrimaryKeyInfo.IsString ? "'" : "";
			var value = id.AsString ?? string.Empty;
			if (_mapper.PrimaryKeyInfo.IsString)
			{
				value = value.Replace("'", "''");
			}
			else
			{
				double number;
				if (!double.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out number))
					return result;
			}
			var sql = LegacyMetadataReaderHelper.CreateSql(_mapper) + " WHERE " + _idPair.Value + " = " + quote + value + quote;
			var recordSet = _reader.Select(sql);

			using (new RecordSetDisposer(recordSet))
			{
				if (recordSet.Read())
				{
					var columnHelpers = LegacyMetadataReaderHelper.CreateColumnHelper(_mapper, recordSet);
					AddDescriptor(_mapper, columnHelpers, recordSet, list);
					result = list[0];
				}
			}

			return result;
		}

		public IList<IStoredItemDescriptor> ReadAll()
		{
			var list = new List<IStoredItemDescriptor>();

			var recordSet = _reader.Select(LegacyMetadataReaderHelper.CreateSql(_mapper));

			using (new RecordSetDisposer(recordSet))
			{
				List<ColumnHelper> columnHelper=null;

				while (recordSet.Read())
				{
					// Column helpers depend only on the result's columns, so they are built once
					// from the first row and reused. An empty table returns an empty list.
					if(columnHelper == null)
						columnHelper = LegacyMetadataReaderHelper.CreateColumnHelper(_mapper, recordSet);

					AddDescriptor(_mapper, columnHelper, recordSet, list);
				}
			}

			return list;
		}

		void AddDescriptor(IMetdataKeysToLegacyColumnNames mapper, IList<ColumnHelper> list, IDataReader rs, ICollection<IStoredItemDescriptor> descriptors)
		{
			var itemMetadata = LegacyMetadataReaderHelper.CreateItemProviderMetadata(list, rs);

			//get the item's key...
			var newKey = Guid.Empty;
			if (_idPair.Key != null)
			{
				//don't store something if there isn't a primary key
				if (!itemMetadata.HasValue(_idPair.Key))
					return;


				var key = itemMetadata[_idPair.Key];
				// For a hashed key the text is hashed and the hash's string form is converted to a
				// Guid; otherwise the key text itself is converted. The Guid then replaces the raw
				// key in the row's metadata.
				newKey = mapper.PrimaryKeyInfo.IsHash
							?
								LegacyGuidHelper.ToGuid(Hashing.BeginHashWithString(key.AsString).ToString())// if there exists a primary key, we can use it's value
							: LegacyGuidHelper.ToGuid(key.AsString);

				itemMetadata[_idPair.Key] = newKey;
			}

			var descriptor = new StoredItemDescriptor(newKey, itemMetadata);
			descriptors.Add(descriptor);
		}
	}
}
