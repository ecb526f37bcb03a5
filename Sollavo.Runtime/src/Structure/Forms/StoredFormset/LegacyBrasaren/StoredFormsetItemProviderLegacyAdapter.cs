/*
 * Adapts an inner provider of formset descriptors to one of stored formsets. Each descriptor is
 * wrapped in a StoredFormsetLegacyAdapter that shares this adapter's database context, table
 * description and data factory. Keys pass through unchanged in both directions.
 */
using System;
using Sollavo.Core.Collections;
using Sollavo.Runtime.Calculation.Values.Services;
using Sollavo.Runtime.Structure.Forms.Client;
using Sollavo.Runtime.Structure.Forms.Common;
using Sollavo.Runtime.Structure.Forms.Data;

namespace Sollavo.Runtime.Structure.Forms.StoredFormset.LegacyBrasaren
{
	internal class StoredFormsetItemProviderLegacyAdapter : ItemProviderAdapter<FormsetId, FormsetId, IFormsetDescriptor, IStoredFormset>
	{
		private readonly LegacyDbContext _dbContext;
		private readonly IMetdataKeysToLegacyColumnNames _tableDescription;
		private readonly Func<string, IFormsetData> _factory;
		private readonly IArrayCreator _arrayCreator;

		public StoredFormsetItemProviderLegacyAdapter(LegacyDbContext dbContext, IMetdataKeysToLegacyColumnNames tableDescription, Func<string, IFormsetData> factory, IItemProvider<FormsetId, IFormsetDescriptor> inner, IArrayCreator arrayCreator)
			: base(inner)
		{
			_dbContext = dbContext;
			_tableDescription = tableDescription;
			_factory = factory;
			_arrayCreator = arrayCreator;
		}

		protected override IStoredFormset WrapItem(IFormsetDescriptor innerItem)
		{
			// A new adapter is created on each call, and all of them share the same context.
			return new StoredFormsetLegacyAdapter(innerItem, _dbContext, _tableDescription, _factory);
		}

		protected override FormsetId WrapKey(FormsetId innerKey)
		{
			return innerKey;
		}

		protected override FormsetId UnWrapKey(FormsetId outerKey)
		{
			return outerKey;
		}
	}
}
