/*
 * Stages of a printing run, from Started through operation steps to Completed or Canceled.
 */
namespace Sollavo.Runtime.Printing.ViewModels
{
    public enum PrintingEvent
    {
        Started,
        OperationStarted,
        OperationProgress,
        OperationCompleted,
        Completed,
        Canceled
    }
}
