/*
 * Parses form alert XML into FormAlertMessage objects, one for every message element in the
 * document. Each reads the key, icon and caption attributes, the text element and the
 * '~'-separated buttons.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Sollavo.Intelliforms.Alerts.Interfaces;
using Sollavo.Core.Diagnostics;

namespace Sollavo.Intelliforms.Alerts
{
    [Export(typeof(IMessageProvider<IFormAlertMessage>))]
    public class FormAlertMessageProvider : IMessageProvider<IFormAlertMessage>
    {
        private static readonly ILog Logger = LogFactory.GetCurrentClassLogger();


        public IEnumerable<IFormAlertMessage> GetMessages(Stream stream)
        {
            // Any failure is logged and yields an empty sequence, so one bad message discards all
            // of them. Failures include a missing key, icon or caption attribute and a null or
            // unreadable stream.
            try
            {
                var document = XDocument.Load(stream);
                // Descendants searches all depths in document order, and that order decides which
                // message the resolver picks when keys repeat.
                var messageNodes = document.Descendants("message").ToList();
                var messages = new List<IFormAlertMessage>();

                foreach (var messageNode in messageNodes)
                {
                    var formAlertMessage = new FormAlertMessage();
                    if (messageNode != null)
                    {
                        formAlertMessage.Key = messageNode.Attribute("key").Value;
                        formAlertMessage.Icon = messageNode.Attribute("icon").Value;
                        formAlertMessage.Caption = messageNode.Attribute("caption").Value;

                        var textNode = messageNode.Element("text");
                        // A message without a text element keeps Text null.
                        if (textNode != null)
                        {
                            formAlertMessage.Text = textNode.Value;
                        }

                        var buttons = messageNode.Elements("buttons").FirstOrDefault();
                        if (buttons != null)
                        {
                            // "Yes~No" gives two buttons; an empty buttons element gives one empty
                            // string.
                            foreach (var button in buttons.Value.Split('~'))
                            {
                                formAlertMessage.Buttons.Add(button);
                            }
                        }
                    }
                    messages.Add(formAlertMessage);
                }
                return messages;

            }
            catch (Exception ex)
            {
                Logger.ErrorException("Error when trying to get the form alerts messages", ex);
                return Enumerable.Empty<IFormAlertMessage>();
            }
        }
    }
}
