/*
 * Exception that carries a ResearchStatus along with the usual message. It supports serialization,
 * storing the status as an integer so it survives a round trip.
 */
using System;
using System.Runtime.Serialization;

namespace ELDETEC.Integrations.ResearchAndLearning
{
    [Serializable]
    public class ResearchLinkException : Exception
    {
        protected ResearchLinkException(
          SerializationInfo info,
          StreamingContext context)
          : base(info, context)
        {
            // This reads the key that GetObjectData writes, so both names must stay identical for
            // deserialization to succeed.
            this.ResearchStatus = (ResearchStatus)info.GetInt32("ResearchStatus");
        }

        public override void GetObjectData(
          SerializationInfo info,
          StreamingContext context)
        {
            base.GetObjectData(info, context);
            info.AddValue("ResearchStatus", (int)this.ResearchStatus);
        }

        /// <summary>
        /// The status's enum name becomes the message, and the status is then stored. The
        /// string-only constructors leave ResearchStatus at its default value.
        /// </summary>
        public ResearchLinkException(ResearchStatus status) : this(status.ToString())
        {
            this.ResearchStatus = status;
        }

        public ResearchLinkException(ResearchStatus status, Exception innerException) : this(status.ToString(), innerException)
        {
            this.ResearchStatus = status;
        }

        public ResearchLinkException(string message) : base(message)
        {
        }

        public ResearchLinkException(string message, Exception innerException) : base(message, innerException)
        {
        }

        public ResearchStatus ResearchStatus
        {
            get;
            set;
        }
    }
}
