using Prism.Events;

namespace Sollavo.Runtime.Controls.LorviLin
{
    /// <summary>
    /// Message used to trigger Quick link.
    /// </summary>
    public class QuckLinkEvent : PubSubEvent<object>
    {
    }

}
