/*
 * Declares the FAM metadata keys: a client id, a data sync version, a report period end date and
 * two boolean switches. Each key pairs a name constant with the CLR type of its value, is marked
 * to be persisted, and is not dynamically created. The string constants let code refer to the same
 * names without going through the key objects.
 */
using System;
using Sollavo.Core.Metadata;

namespace Sollavo.Runtime.External.Depreciation
{
    public static class FamMetadata
    {
        /// <summary>
        /// Each name carries the "FAM." prefix and is reused as the Name of the matching key below,
        /// so the string and the key object denote the same entry.
        /// </summary>
        public const string FamClientIdName = "FAM.FamClientId";
        public const string FamDataSyncVersionName = "FAM.FamDataSyncVersion";
        public const string FamReportPeriodEndDateName = "FAM.FamReportPeriodEndDate";
        public const string FamUseTaxFiscalPeriodName = "FAM.FamUseTaxFiscalPeriod";
        public const string FamUpdatePriorYearFiduciaryAmountsName = "FAM.FamUpdatePriorYearFiduciaryAmounts";

        /// <summary>
        /// Built once when the class initializes and shared by every caller. The value is typed as
        /// String and is persisted with the data.
        /// </summary>
        public static readonly MetadataKey FamClientId = new MetadataKey
                                                         {
                                                             Name = FamClientIdName,
                                                             IntrinsicType = typeof(String),
                                                             PersistValue = true,
                                                             DynamiclyCreated = false
                                                         };
        /// <summary>
        /// Also typed as String, so any version value is kept as text rather than as a number.
        /// </summary>
        public static readonly MetadataKey FamDataSyncVersion = new MetadataKey
                                                         {
                                                             Name = FamDataSyncVersionName,
                                                             IntrinsicType = typeof(String),
                                                             PersistValue = true,
                                                             DynamiclyCreated = false
                                                         };
        /// <summary>
        /// Typed as DateTime, so values stored under this key are dates.
        /// </summary>
        public static readonly MetadataKey FamReportPeriodEndDate = new MetadataKey
                                                             {
                                                                 Name             = FamReportPeriodEndDateName,
                                                                 IntrinsicType    = typeof (DateTime),
                                                                 PersistValue     = true,
                                                                 DynamiclyCreated = false
                                                             };
        /// <summary>
        /// A Boolean flag, persisted like the other keys.
        /// </summary>
        public static readonly MetadataKey FamUseTaxFiscalPeriod = new MetadataKey
                                                             {
                                                                 Name             = FamUseTaxFiscalPeriodName,
                                                                 IntrinsicType    = typeof (Boolean),
                                                                 PersistValue     = true,
                                                                 DynamiclyCreated = false
                                                             };
        /// <summary>
        /// Its Name comes from FamUpdatePriorYearFiduciaryAmountsName, so this field and that
        /// constant refer to the same stored entry.
        /// </summary>
        public static readonly MetadataKey FamUpdatePriorYearFiduciaryPercentages = new MetadataKey
                                                             {
                                                                 Name             = FamUpdatePriorYearFiduciaryAmountsName,
                                                                 IntrinsicType    = typeof (Boolean),
                                                                 PersistValue     = true,
                                                                 DynamiclyCreated = false
                                                             };
    }
}
