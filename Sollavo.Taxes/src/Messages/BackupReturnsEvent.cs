using Prism.Events;

namespace Sollavo.Taxes.Messages
{
    /// <summary>
    /// Publish/Subscribe Event to request a backup of the returns.
    /// </summary>
    public class BackupReturnsEvent : PubSubEvent<object>
    {
    }
}
