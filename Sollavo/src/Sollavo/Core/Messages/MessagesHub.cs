/*
 * Stores an outgoing message and one link row per recipient through the business-rule singletons,
 * then pushes the original message to SignalR clients when a connection exists. The stored message
 * must be created first, because its GuidMessage keys every recipient row.
 */
using Microsoft.AspNetCore.SignalR;
using SOLLAVO.Core.My;
using SOLLAVO.Core.Security.BR;
using SOLLAVO.Core.Security.BusinessObjects;
using System;
using System.Threading.Tasks;

namespace SOLLAVO.Core.Messages
{
    public class MessagesHub : Hub
    {
        /// <summary>
        /// Sender company and user are copied from contextRequest only when present, and the single
        /// recipient is also kept on the message itself as ToUser.
        /// </summary>
        public async Task SendMessage(MessageInfo message, ContextRequest contextRequest)
        {
            secMessage msg = new secMessage();
            msg.TitleMessage = message.Subject;
            msg.ContentMessage = message.Body;
            if (contextRequest?.Company?.GuidCompany != null)
            {
                msg.FromCompany = contextRequest.Company.GuidCompany;
            }
            if (contextRequest?.User?.GuidUser != null)
            {
                msg.GuidUser = contextRequest.User.GuidUser;
            }
            if (message.ToGuidUser != null)
            {
                msg.ToUser = message.ToGuidUser;
            }            

            // The message is reassigned because the returned one carries the GuidMessage that the
            // recipient rows below reference.
            msg = secMessagesBR.Instance.Create(msg, contextRequest);

            // The single recipient gets its own link row in addition to ToUser.
            if (message.ToGuidUser != null)
            {
                var userMessage = new secMessageToUser();
                userMessage.GuidMessage = msg.GuidMessage;
                userMessage.GuidUser = message.ToGuidUser.Value;
                userMessage = secMessageToUsersBR.Instance.Create(userMessage, contextRequest);
            }
            // Each guid in the list gets a row as given, with no check for repeats.
            foreach (Guid toGuidUser in message.ToGuidUsers)
            {
                var userMessage = new secMessageToUser();
                userMessage.GuidMessage = msg.GuidMessage;
                userMessage.GuidUser = toGuidUser;
                userMessage = secMessageToUsersBR.Instance.Create(userMessage, contextRequest);
            }

            // A hub made outside a SignalR connection, as Messages does, has no clients to push to;
            // the stored message is all it delivers.
            if (Clients != null)
            {
                // The recipients' user guids, as strings, are used as client ids.
                await Clients.Client(message.ToGuidUser.ToString()).SendAsync("ReceiveMessage", message);
                await Clients.Clients(message.ToGuidUsers.ConvertAll(p => p.ToString())).SendAsync("ReceiveMessage", message);
            }
        }
    }
}
