using Sollavo.Runtime.Calculation.Values;

namespace Sollavo.Runtime.Calculation.Functions
{
    /// <summary>
    /// Ids of the logical functions, as FunctionLibrary registers them.
    /// </summary>
    public static class FunctionNameID
    {
        public const int IF = 1;
        public const int AND = 36;
        public const int OR = 37;
        public const int NOT = 38;
        public const int FEEDBACK = 533;
        public const int EMPTYIF = 542;
    }

    /// <summary>
    /// Ids of array and hash functions, as FunctionLibrary registers them.
    /// </summary>
    public static class RuntimeFunctionNames
    {
        public const int Acols = 388;
        public const int Acol = 426;
        public const int Acolname = 441;
        public const int AAverage = 468;
        public const int Hash = 1040;
    }

    /// <summary>
    /// Ids of the date, time and lambda built-ins, as FunctionLibrary registers them.
    /// </summary>
    public static class BuiltInFunction
    {
        public const int Date = 65;
        public const int Time = 66;
        public const int Day = 67;
        public const int Month = 68;
        public const int Hour = 71;
        public const int Minute = 72;
        public const int Second = 73;
        public const int Now = 74;
        public const int DateValue = 140;
        public const int TimeValue = 141;
        public const int Days360 = 220;
        public const int Today = 221;
        public const int CallLambda = 1020;
        public const int MatchExpression = 1021;
        public const int TypeCode = 1022;
        public const int TypeCast = 1026;
        public const int TypeTest = 1027;
        public const int GetProperty = 1029;
    }

    /// <summary>
    /// App-defined value tags of the built-in types.
    /// </summary>
    public static class BuiltInType
    {
        /// <summary>A type code such as #Number; its value is the type-code text.</summary>
        public const int Type = RuntimeAppDefinedValue.TypeCode;

        /// <summary>A match case made by MatchExpression: criteria in ExtraData, action in Value.</summary>
        public const int MatchType = RuntimeAppDefinedValue.MatchExpression;
    }
}
