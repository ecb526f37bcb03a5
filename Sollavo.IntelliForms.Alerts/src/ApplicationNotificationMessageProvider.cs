/*
 * Parses the application alert XML into notification messages, one per brand element that has a
 * messages child. GetMessages walks every brand descendant and builds each message from that
 * brand's first messages element through GetMessageFields. When the brand has a brandID, its first
 * value is attached. Any exception during parsing is logged and replaces the whole result with an
 * empty sequence, so one malformed brand discards every message.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Sollavo.Intelliforms.Alerts.Interfaces;
using Sollavo.Core.Diagnostics;

namespace Sollavo.Intelliforms.Alerts
{
    [Export(typeof(IMessageProvider<IApplicationNotificationMessage>))]
    public class ApplicationNotificationMessageProvider : IMessageProvider<IApplicationNotificationMessage>
    {
        private static readonly ILog Logger = LogFactory.GetCurrentClassLogger();

        public IEnumerable<IApplicationNotificationMessage> GetMessages(Stream stream)
        {
            try
            {
                var document = XDocument.Load(stream);
                var brandMessages = document.Descendants("brand").ToList();
                var messages = new List<IApplicationNotificationMessage>();

                foreach (var brand in brandMessages)
                {
                    var brandId = brand.Elements("brandID").FirstOrDefault();
                    var message = brand.Elements("messages").FirstOrDefault();
                    // Brands without a messages element are skipped; a missing brandID leaves
                    // BrandId null.
                    if (message != null)
                    {
                        var applicationNotificationMessage = GetMessageFields(message, "message");
                        if (brandId != null)
                        {
                            applicationNotificationMessage.BrandId = brandId.Value;
                        }
                        messages.Add(applicationNotificationMessage);
                    }
                }
                return messages;
            }
            catch (Exception ex)
            {
                Logger.ErrorException("Error when trying to get the application messages", ex);
                return Enumerable.Empty<IApplicationNotificationMessage>();
            }

        }

        /// <summary>
        /// The four header attributes are required: a missing one throws NullReferenceException,
        /// which GetMessages catches. Dates must match "MM/dd/yy hh:mm:ss tt" in invariant culture,
        /// where hh is a 12-hour clock, so "02:15:00 PM" gives 14:15.
        /// </summary>
        private ApplicationNotificationMessage GetMessageFields(XElement message, string messageType)
        {
            var messageModel = new ApplicationNotificationMessage
            {
                Icon = message.Attribute("icon").Value,
                Caption = message.Attribute("caption").Value,
                StartDateTime = DateTime.ParseExact(message.Attribute("start_date_time").Value, "MM/dd/yy hh:mm:ss tt", CultureInfo.InvariantCulture),
                EndDateTime = DateTime.ParseExact(message.Attribute("end_date_time").Value, "MM/dd/yy hh:mm:ss tt", CultureInfo.InvariantCulture)
            };

            var firstOrDefault = message.Elements(messageType).FirstOrDefault();
            // Without a child element named messageType only the header fields are filled; Text
            // stays null and Buttons empty.
            if (firstOrDefault == null)
                return messageModel;

            // The string cast yields null instead of throwing when no text element exists.
            var text = (string)firstOrDefault.Elements("text").FirstOrDefault();
            messageModel.Text = text;

            var buttons = firstOrDefault.Elements("buttons").FirstOrDefault();
            if (buttons != null)
            {
                // Buttons are '~'-separated: "OK~Cancel" gives two buttons, and an empty buttons
                // element still adds one empty string.
                foreach (var button in buttons.Value.Split('~'))
                {
                    messageModel.Buttons.Add(button);
                }
            }
            var hasCheckBoxNode = firstOrDefault.Element("hascheckbox");
            if (hasCheckBoxNode != null)
            {
                // Convert.ToBoolean accepts only "true" or "false", ignoring case; anything else
                // throws FormatException and empties the whole result.
                messageModel.HasCheckBox = Convert.ToBoolean(hasCheckBoxNode.Value);
            }
            var linkNode = firstOrDefault.Element("link");
            if (linkNode != null)
            {
                messageModel.Link = linkNode.Value;
            }
            var buttonLinkNode = firstOrDefault.Element("buttonlink");
            if (buttonLinkNode != null)
            {
                messageModel.ButtonLink = buttonLinkNode.Value;
            }
            return messageModel;
        }
    }
}
