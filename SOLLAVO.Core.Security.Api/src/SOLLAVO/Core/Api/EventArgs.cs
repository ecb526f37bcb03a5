using System;

namespace SOLLAVO.Core.Api
{
    /// <summary>Carries a UI model (or an action model) to the controllers' virtual hooks.</summary>
    public class MyEventArgs<T> : EventArgs
    {
        public T UIModel { get; set; }
    }

    /// <summary>Carries one item to a controller hook; a hook may replace the item or cancel.</summary>
    public class ControllerEventArgs<T> : EventArgs
    {
        public T Item { get; set; }
        public bool Cancel { get; set; }
    }

    /// <summary>Asks a controller whether an action may run; ValidResult is the base result.</summary>
    public class AuthorizationEventArgs : EventArgs
    {
        public bool? ValidResult { get; set; }
        public string ActionName { get; set; }
    }

    /// <summary>The model of one action (download, export) on one item.</summary>
    public class ContextActionModel<T>
    {
        public T Item { get; set; }
        public string ActionKey { get; set; }
    }
}
