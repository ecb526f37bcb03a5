/*
 * Kinds of edit made in the print packets view, such as device, copies, duplex, staple, watermark,
 * portal upload, timing and item position.
 */
namespace Sollavo.Runtime.Printing.ViewModels.PrintPackets
{
    public enum PrintPacketsActionType
    {
        ChangeSelectedDevice, 
        ChangeNumberOfCopies,
        CheckDuplex,
        CheckStaple,
        CheckWatermark,
        ChangeTextWatermark,
        ChangeUploadToClientPortal,
        ChangeWhenToPrint,
        SwitchItemPosition,
        UpdateItemPosition
    }
}
