namespace SOLLAVO.Core.Notifications.Interfaces
{
    /// <summary>
    /// Topic contract exposing a title and a method that reports whether that title is valid.
    /// </summary>
    public interface IPushNotificationTopic
    {
        bool IsValidTitle();
        string GetTitle();
    }
}
