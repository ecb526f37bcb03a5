/*
 * Lists packet modules with Descriptions for display. No values are given, so members number 0 to
 * 9 in declaration order: Individual is 0 and Miscelaneous is 9. Inserting or moving a member
 * renumbers every member after it.
 */
namespace Sollavo.Runtime.Printing.Preferences
{
    using System.ComponentModel;

    public enum PrintPacketsModuleTypes
    {
        [Description("1040 Individual")]             Individual,
        [Description("1120 S Corp")]                 SCorp,
        [Description("1120 C Corp")]                 CCorp,
        [Description("1065 Partnership")]            Partnership,
        [Description("1041 Fiduciary")]              Fiduciary,
        [Description("706 Estate Tax")]              EstateTax,
        [Description("709 Gift Tax")]                GiftTax,
        [Description("990 Exempt Org.")]             ExemptOrg,
        [Description("5500 Emp. Benefit")]           EmpBenefit,
        [Description("Miscelaneous")]                Miscelaneous,
    }
}
