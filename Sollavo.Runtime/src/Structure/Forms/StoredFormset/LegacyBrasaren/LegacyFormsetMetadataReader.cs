/*
 * Reads formset descriptors from the legacy account tables, one per row of a query built from the
 * column mapper plus a fixed filter. Ids are converted from legacy strings to Guids. In rollover
 * mode the filter is wider, and each descriptor also gets its account's return count and the table
 * name of its signature form, both taken from separate lookup queries.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Sollavo.Core;
using Sollavo.Core.Metadata;
using Sollavo.Core.Values;
using Sollavo.Runtime.Structure.Forms.Client;
using Sollavo.Runtime.Structure.Forms.Common;

namespace Sollavo.Runtime.Structure.Forms.StoredFormset.LegacyBrasaren
{
	public class LegacyFormsetMetadataReader
	{
		private readonly LegacyDbReader _reader;
		private readonly LegacyDbContext _dbContext;
		private readonly IMetdataKeysToLegacyColumnNames _mapper;
		/// <summary>
		/// The first mapped pair whose key name ends in ".Id". Its Key is null when there is none,
		/// and then every descriptor gets the default Guid.
		/// </summary>
		private readonly KeyValuePair<MetadataKey, string> _idPair;

		/// <summary>
		/// Set before calling ReadAll. When true, the '$TAXFORM' filter is dropped and the rollover
		/// lookups are loaded.
		/// </summary>
		public bool ConfigureForRollover = false;
		/// <summary>
		/// Used only with the signature lookup, as the key that receives the master form's table
		/// name.
		/// </summary>
		public MetadataKey MasterNameKey = null;

		public LegacyFormsetMetadataReader(LegacyDbContext dbContext, IMetdataKeysToLegacyColumnNames tableDescription)
		{
			_dbContext = dbContext;
			_reader = new LegacyDbReader(_dbContext);
			_mapper = tableDescription;
			_idPair = LegacyMetadataReaderHelper.FindIdPair(_mapper, ".Id");
		}

		public IFormsetDescriptor ReadId(Guid id)
		{
			IFormsetDescriptor descriptor = null;
			var descriptors = new List<IFormsetDescriptor>();
			// Adds an id filter to Criteria by comparing the legacy string form of the Guid. Only
			// the first matching row is used, and null is returned when there is no match.
			IDataReader rs =_reader.Select(LegacyMetadataReaderHelper.CreateSql(_mapper) + Criteria + @" AND " + _mapper.LegacyTableName + @"." + _idPair.Value + @" = '" + LegacyGuidHelper.ToLegacyGuid(id) + @"'");
			using (new RecordSetDisposer(rs))
			{
				if (rs.Read())
				{
					var list = LegacyMetadataReaderHelper.CreateColumnHelper(_mapper, rs);
					AddFormsetDescriptor(list, rs, descriptors, null, null);
					descriptor = descriptors[0];
				}
			}
			return descriptor;
		}

		private string Criteria
		{
			get
			{
				// Starts with " where", so it must follow the generated SELECT directly. The query
				// must include tblAccounts and tblReturns, because both are named here.
				return
					@" where tblAccounts.fTemplate=False " +
					(ConfigureForRollover ? @"" : @" AND tblReturns.fReturnFileName = '$TAXFORM' ");
			}
		}

		public IEnumerable<IFormsetDescriptor> ReadAll()
		{
			var descriptors = new List<IFormsetDescriptor>();
			var rs = _reader.Select(LegacyMetadataReaderHelper.CreateSql(_mapper) + Criteria);
			using (new RecordSetDisposer(rs))
			{
				IDictionary<string, int> ReturnsPerForm = null;
				IDictionary<string, string> SignatureForms = null;
				// Each lookup is its own query on its own connection, and both are loaded in full
				// before the rows are read.
				if (ConfigureForRollover)
				{
					ReturnsPerForm = FormsInReturns();
					SignatureForms = SignatureFormsInReturns();
				}
				IList<ColumnHelper> list = null;
				while (rs.Read())
				{
					// Column positions are resolved once from the first row and reused, because
					// every row has the same schema.
					if (list == null)
					{
						list = LegacyMetadataReaderHelper.CreateColumnHelper(_mapper, rs);
					}
					AddFormsetDescriptor(list, rs, descriptors, ReturnsPerForm, SignatureForms);
				}
			}
			
			return descriptors;
		}

		private void AddFormsetDescriptor(IList<ColumnHelper> list, IDataReader rs, ICollection<IFormsetDescriptor> descriptors, IDictionary<string, int> formsInReturn, IDictionary<string, string> sigFormsInReturn)
		{
			var metadata = LegacyMetadataReaderHelper.CreateItemProviderMetadata(list, rs);
			var id = new Guid("00000000-0000-0000-0000-000000000000");
			if (_idPair.Key != null)
			{
				// The raw legacy string is kept in value, because the lookups are keyed by it and
				// the metadata entry is overwritten with the Guid below.
				Variant value = metadata[_idPair.Key];
				id = LegacyGuidHelper.ToGuid(value.AsString);
				metadata[_idPair.Key] = id;
				if (formsInReturn != null)
				{
					int count;
					if (!formsInReturn.TryGetValue(value.AsString, out count))
					{
						// An account with no rows in tblReturns gets a count of 0.
						count = 0;
					}
					metadata[FormsetMetadata.FormsForRollover] = count;
				}
				string masterName;
				if ((sigFormsInReturn != null) && (sigFormsInReturn.TryGetValue(value.AsString, out masterName)))
				{
					metadata[MasterNameKey] = masterName;
				}
			}

			var descriptor = new FormsetDescriptor(new FormsetId(id), metadata);
			descriptors.Add(descriptor);
		}

		private IDictionary<string, int> FormsInReturns()
		{
			var tally = new Dictionary<string, int>();
			// One row per account, giving the number of its return rows.
			var rs = _reader.Select(@"SELECT fkAccountGUID, COUNT(*) AS TheCount FROM tblReturns GROUP BY fkAccountGUID");
			using (new RecordSetDisposer(rs))
			{
				while (rs.Read())
				{
					tally.Add(rs.GetString(0), rs.GetInt32(1));
				}
			}
			return tally;
		}

		private IDictionary<string, string> SignatureFormsInReturns()
		{
			var tally = new Dictionary<string, string>();
			var rs = _reader.Select(@"SELECT tblReturns.fkAccountGUID, tblForms.fTableName FROM tblReturns INNER JOIN tblForms ON tblReturns.fMasterName = tblForms.fFormFileName WHERE tblReturns.fReturnFileName = '$TAXFORM'");
			using (new RecordSetDisposer(rs))
			{
				while (rs.Read())
				{
					// When an account has several matching rows, the first one read wins.
					if (!tally.ContainsKey(rs.GetString(0)))
					{
						tally.Add(rs.GetString(0), rs.GetString(1));
					}
				}
			}
			return tally;
		}
	}
}
