using System;

namespace Sollavo.Taxes.Messages
{
    /// <summary>
    /// Asks for the Select States dialog, for the product with the most states among the
    /// accepted activation codes.
    /// </summary>
    public class ShowSelectStatesDialogEvent : Prism.Events.PubSubEvent<ShowSelectStatesEventArgs>
    {
    }

    public class ShowSelectStatesEventArgs : EventArgs
    {
        public int MaxNumberOfStates { get; set; }

        public string ProductName { get; set; }
    }
}
