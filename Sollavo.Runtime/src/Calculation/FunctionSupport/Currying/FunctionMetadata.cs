namespace Sollavo.Runtime.Calculation.FunctionSupport.Currying
{
    /// <summary>
    /// Function ids by name, for the metadata attributes of the function classes; the numbers are
    /// those FunctionLibrary registers.
    /// </summary>
    public static class FunctionMetadata
    {
        public static class HelpIndex
        {
            public const int Isna = 2;
            public const int Iserror = 3;
            public const int Iserr = 126;
            public const int Isblank = 129;
            public const int Isnontext = 190;
            public const int Islogical = 198;
            public const int Error_type = 261;
            public const int Isexcel = 452;
            public const int Hasmxver = 511;
            public const int Formvar = 522;
            public const int Envvar = 524;
        }
    }
}
