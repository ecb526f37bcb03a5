/*
 * Names three color rules used by forms and carries the Flags attribute.
 */
namespace Sollavo.IntelliForms.BaseModels.UI.Forms
{
    using System;

    [Flags]
    public enum IfColorRule
    {
        Green,
        Blue,
        ForceGreen,
    }
}
