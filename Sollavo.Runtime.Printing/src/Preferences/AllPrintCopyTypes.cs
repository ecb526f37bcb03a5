/*
 * A 16-bit flag set that names each copy kind (filing, client, preparer, custom) within each
 * document group: worksheets, packets, statements, federal attachments and duplex. Each member
 * holds one bit, so all members together make 0xFFFF, which is 65535.
 */
namespace Sollavo.Runtime.Printing.Preferences
{
    using System;

    [Flags]
    public enum AllPrintCopyTypes
    {
        None                                     = 0b00000000_00000000,
        WorksheetsFiling                         = 0b00000000_00000001,
        WorksheetsClient                         = 0b00000000_00000010,
        WorksheetsPreparer                       = 0b00000000_00000100,
        /// <summary>
        /// Packets is the only group with a custom copy bit, so it has four bits in all: 8, 16, 32
        /// and 64.
        /// </summary>
        PacketsFiling                            = 0b00000000_00001000,
        PacketsClient                            = 0b00000000_00010000,
        PacketsPreparer                          = 0b00000000_00100000,
        PacketsCustom                            = 0b00000000_01000000,
        StatementsFiling                         = 0b00000000_10000000,
        StatementsClient                         = 0b00000001_00000000,
        StatementsPreparer                       = 0b00000010_00000000,
        FederalAttachmentFiling                  = 0b00000100_00000000,
        FederalAttachmentClient                  = 0b00001000_00000000,
        FederalAttachmentPreparer                = 0b00010000_00000000,
        /// <summary>
        /// The duplex group has no filing bit. Its bits are client 8192, preparer 16384 and custom
        /// 32768, the top bit of the low 16.
        /// </summary>
        DuplexClient                             = 0b00100000_00000000,
        DuplexPreparer                           = 0b01000000_00000000,
        DuplexCustom                             = 0b10000000_00000000,
    }
}
