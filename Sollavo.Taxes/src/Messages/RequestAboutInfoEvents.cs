using System.Collections.Generic;
using Prism.Events;

namespace Sollavo.Taxes.Messages
{
    /// <summary>
    /// Published by the About dialog; subscribers add the names and versions of their components
    /// to VersionInfo.
    /// </summary>
    public class RequestVerionInfoEvent : PubSubEvent<RequestVersionInfoEventArgs>
    {
    }

    public class RequestVersionInfoEventArgs
    {
        public Dictionary<string, string> VersionInfo { get; set; }
    }

    /// <summary>
    /// Published by the About dialog; subscribers add lines of text to AdditionalInfo.
    /// </summary>
    public class RequestAdditionalInfoEvent : PubSubEvent<RequestAdditionalInfoEventArgs>
    {
    }

    public class RequestAdditionalInfoEventArgs
    {
        public List<string> AdditionalInfo { get; set; }
    }
}
