/*
 * UI types: an interface with an observable refresh signal and an updates flag, plus enums for
 * return actions, wrap direction and severity.
 */
namespace Sollavo.Taxes.UI
{

    public interface IDataSourceAware
    {
        System.IObservable<System.Reactive.Unit> RefreshRequested { get; }
        bool AreUpdatesAvailable { get; set; }
    }
    public enum ReturnsActionType
    {
        PrintReturns,
        RedownloadForms,
        CompleteOpenFormset,
        AddOrganizer,
        ClientList
    }

    public enum ChildWrapDirection { Downward, Upward };

    public enum MessageSeverity
    {
        Error, Information
    }

}
