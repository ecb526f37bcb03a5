using System;
using System.ComponentModel;

namespace Sollavo.Taxes
{
    /// <summary>
    /// The entity (return) types a form belongs to, as flags: a form may serve several, and a
    /// corporation form carries Corporate together with S_Corp or C_Corp. The descriptions are the
    /// captions the form-type filters show.
    /// </summary>
    [Flags]
    public enum FormEntityType
    {
        None = 0,
        [Description("Individual")] Individual = 1 << 0,
        [Description("Corporate")] Corporate = 1 << 1,
        [Description("S Corporation")] S_Corp = 1 << 2,
        [Description("C Corporation")] C_Corp = 1 << 3,
        [Description("Partnership")] Partnership = 1 << 4,
        [Description("Fiduciary")] Fiduciary = 1 << 5,
        [Description("Sales and Use")] SalesAndUse = 1 << 6,
        [Description("Applications")] Applications = 1 << 7,
        [Description("Payroll")] Payroll = 1 << 8,
        [Description("Benefit")] Benefit = 1 << 9,
        [Description("Estate")] Estate = 1 << 10,
        [Description("Gift")] Gift = 1 << 11,
        [Description("Non-Profit")] NonProfit = 1 << 12,
        [Description("Where to File")] WhereToFile = 1 << 13,
        [Description("Spanish")] Spanish = 1 << 14,
        [Description("Miscellaneous")] Miscellaneous = 1 << 15,
        [Description("Practice Aids")] PracticeAids = 1 << 16,
        [Description("User Added")] UserAdded = 1 << 17
    }
}
