/*
 * Declares two enums with explicit values, naming entity kinds and the supported storage backends.
 */
using SOLLAVO.Core.BusinessObjects;
using SOLLAVO.Core.Cache;
using System;

namespace SOLLAVO.Core.BR
{
	public enum EntityTypes
	{
		User = 0,
		Company = 1,	
	}

	public enum StorageTypes
	{
		AzureDocumentDB = 0,
		AzureTableStorage = 1,
		MSSQL = 2,
		Object = 3,
	}
}
