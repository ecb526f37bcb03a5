namespace Sollavo.Core.Diagnostics
{
    /// <summary>
    /// The areas that have a log of their own; LogFactory.Create(LogTypes) names the log after the
    /// member.
    /// </summary>
    public enum LogTypes
    {
        Default,
        General,
        Calculation,
        Debugger,
        Display,
        Formula,
        Initialization,
        Multiple,
        ObjectModel,
        Performance,
        Printing,
        Runtime,
        Security,
        SheetLayout,
        Storage,
        Structure,
        Tax,
        Tech,
        Template,
        Trace,
        Value
    }
}
