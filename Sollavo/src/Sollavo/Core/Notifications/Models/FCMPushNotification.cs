namespace SOLLAVO.Core.Notifications.Models
{
    /// <summary>The answer of the push-notification service for one sending.</summary>
    public class FCMPushNotification
    {
    }
}
