/*
 * Carries a result message for display: routing values (area, controller, action, key, id), body
 * text, attached objects and a list of action buttons. When no title was set, the title falls back
 * to a shared resource text that is chosen by the message type.
 */
using System;
using System.Collections.Generic;
using SOLLAVO.Core.BusinessObjects.Custom;
using SOLLAVO.Core.BusinessObjects.Resources;

namespace SOLLAVO.Core.My
{

    public class Message
    {
        public string Area { get; set; }
        public string Action { get; set; }
        public string Controller { get; set; }
        public string ObjectKey { get; set; }
        public string Id { get; set; }
        public MessageResultTypes MessageType { get; set; }

        private string _Title;

        /// <summary>
        /// The first read while _Title is unset stores the default, so a later change to
        /// MessageType does not change the title. Setting null or an empty string brings the
        /// default back. For a type other than Ok or Error the default is empty, so it is looked up
        /// again on each read.
        /// </summary>
        public string Title
        {
            get
            {
                if (string.IsNullOrEmpty(_Title))
                {
                    var result = "";

                    switch (this.MessageType)
                    {
                        case MessageResultTypes.Ok:
                            result = GlobalMessages.OkTitle;
                            break;
                        case MessageResultTypes.Error:
                            result = GlobalMessages.ErrorTitle;
                            break;
                    }


                    _Title = result;
                }
                return _Title;
            }
            set
            {
                _Title = value;
            }
        }

        public string Body { get; set; }
        public string ExtraInfo { get; set; }

        public Object Object { get; set; }
        public List<object> Objects { get; set; }

        private List<ActionButton> _ActionButtons;
        /// <summary>
        /// The list is created empty on first read, so callers can add buttons without a null
        /// check. Assigning null makes the next read create a new empty list.
        /// </summary>
        public List<ActionButton> ActionButtons
        {
            get
            {
                if (_ActionButtons == null)
                {
                    _ActionButtons = new List<ActionButton>();
                }
                return _ActionButtons;
            }

            set {
                _ActionButtons = value;
            }
        }

        public Message() { }
    }
}
