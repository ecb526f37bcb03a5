/*
 * Declares the persisted calculation-mode key and reads it from any metadata store, falling back
 * to the CalcEngineTrigger whose value is 0 when unset.
 */
using Sollavo.Core.Metadata;
using Sollavo.Core.Values;
using Sollavo.Runtime.Calculation;

namespace Sollavo.Runtime
{
	public class RuntimeUserPreferences
	{
		public static readonly MetadataKey CalculationMode           = new MetadataKey() { Name = "OpenReturn.CalculationMode", PersistValue = true, IntrinsicType = typeof( CalcEngineTrigger ) };
		public static          CalcEngineTrigger GetCalcMode( IMetadata metadata ) => metadata.GetValueOrDefault( CalculationMode, 0 ).ActualValue<CalcEngineTrigger>();
	}
}
