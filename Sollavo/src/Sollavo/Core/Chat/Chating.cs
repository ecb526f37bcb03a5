/*
 * CreateChat returns a new, empty secChatGroup without reading the users or the context it is
 * given, and SendMessage accepts a group id and text but runs no code.
 */
using SOLLAVO.Core.Cache;
using SOLLAVO.Core.My;
using SOLLAVO.Core.Security.BR;
using SOLLAVO.Core.Security.BusinessObjects;
using System;
using System.Collections.Generic;

namespace SOLLAVO.Core.Chat
{
    public class Chating
    {
        public secChatGroup CreateChat(List<secUser> users, ContextRequest contextRequest)
        {
            return new secChatGroup();
        }

        public void SendMessage(Guid? guidChatGroup, string message, ContextRequest contextRequest)
        {
        }
    }
}
