/*
 * Wraps a client identifier string so that it converts implicitly to and from a plain string, and
 * so that it compares equal both to another descriptor and to a string carrying the same
 * identifier.
 */
using System;
using Sollavo.Core;
using Sollavo.IntelliForms.BaseModels.Interfaces;

namespace Sollavo.IntelliForms.Forms.Storage
{
    public sealed class ClientDescriptor : IIdentifiable<string>
    {
        public string Id { get; private set; }

        private ClientDescriptor()
        {
        }

        public static implicit operator ClientDescriptor(string id)
        {
            return new ClientDescriptor {Id = id};
        }

        public static implicit operator string(ClientDescriptor descriptor)
        {
            return descriptor.Id;
        }

        public override int GetHashCode()
        {
            return Id.GetHashCode();
        }

        /// <summary>
        /// Both branches use ordinal string equality, so identifiers that differ only in letter
        /// case are not equal here.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj == null)
                return false;

            var descriptor = obj as ClientDescriptor;
            if (descriptor != null)
                return descriptor.Id.Equals(Id);

            var id = obj as string;
            return id != null && Id.Equals(id);
        }
    }
}
