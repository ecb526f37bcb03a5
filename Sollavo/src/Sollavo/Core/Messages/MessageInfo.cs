using SOLLAVO.Core.Common.Entities;
using System;
using System.Collections.Generic;

namespace SOLLAVO.Core.Messages
{
    /// <summary>
    /// Información de mensaje.
    /// </summary>
    public class MessageInfo
    {
        /// <summary>
        /// Both lists start empty so callers can add recipients and extra values without a null
        /// check; the setters can still replace them with null.
        /// </summary>
        public MessageInfo()
        {
            this.ToGuidUsers = new List<Guid>();
            this.ExtraValues = new List<NameValue>();
        }
        /// <summary>
        /// Guid del mensaje.
        /// </summary>
        public Guid? GuidMessage { get; set; }
        /// <summary>
        /// Asunto del mensaje.
        /// </summary>
        public string Subject { get; set; }
        /// <summary>
        /// Cuerpo del mensaje.
        /// </summary>
        public string Body { get; set; }
        /// <summary>
        /// Fecha de envio del mensaje.
        /// </summary>
        public DateTime Sended { get; set; }
        /// <summary>
        /// Fecha de recepción del mensaje.
        /// </summary>
        public DateTime Recived { get; set; }
        /// <summary>
        /// Guid del usuario a quien se le envía el mensaje.
        /// </summary>
        public Guid? ToGuidUser { get; set; }
        /// <summary>
        /// Lista de guid de usuarios a los que se le einíará el mensaje.
        /// </summary>
        public List<Guid> ToGuidUsers { get; set; }
        /// <summary>
        /// Lista de valores extra para el mensaje.
        /// </summary>
        public List<NameValue> ExtraValues { get; set; }
    }

    /// <summary>
    /// Unlike MessageInfo, GuidMessage here is not nullable and ToGuidUser is held as a string
    /// rather than a Guid.
    /// </summary>
    public class Message
    {
        /// <summary>
        /// Guid del mensaje.
        /// </summary>
        public Guid GuidMessage { get; set; }
        /// <summary>
        /// Asunto del mensaje.
        /// </summary>
        public string Subject { get; set; }
        /// <summary>
        /// Cuerpo del mensaje.
        /// </summary>
        public string Body { get; set; }
        /// <summary>
        /// Fecha de envio del mensaje.
        /// </summary>
        public DateTime Sended { get; set; }
        /// <summary>
        /// Fecha de recepción del mensaje.
        /// </summary>
        public DateTime Recived { get; set; }
        /// <summary>
        /// Guid del usuario a quien se le envía el mensaje.
        /// </summary>
        public String ToGuidUser { get; set; }
        public int MyProperty { get; set; }
    }
}
