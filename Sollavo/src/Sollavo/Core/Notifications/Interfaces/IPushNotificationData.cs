namespace SOLLAVO.Core.Notifications.Interfaces
{
    /// <summary>
    /// Push notification payload contract: validity check, title, body, target device token, and a
    /// method taking the FCMPushNotification model.
    /// </summary>
    public interface IPushNotificationData
    {
        bool IsValidMessage();
        string GetTitle();
        string GetBody(); 
        string GetTokenDevice();
        void ResultService(Models.FCMPushNotification fCMPushNotification);
    }
}
