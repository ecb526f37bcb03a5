/*
 * Flags that combine orientation and alignment; for example, Portrait | Center is 9.
 */
namespace Sollavo.Runtime.Printing.Preferences
{
    using System;

    [Flags]
    public enum MailingSlipsLayoutTypes
    {
        Portrait = 1,
        Landscape = 1<<1,
        Left = 1<<2,
        Center = 1<<3
    }
}
