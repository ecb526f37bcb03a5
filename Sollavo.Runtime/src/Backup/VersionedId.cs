using System;
using Sollavo.Core;
using Sollavo.Core.Identity;
using Sollavo.Core.Values;

namespace Sollavo.Runtime.Backup
{
    /// <summary>
    /// Provides a <see cref="Variant"/> version of a stored item identifier containing version information.
    /// </summary>
    public class VersionedId : IVersionedId, IIdentifiable<Variant>
    {
        /// <summary>
        /// The constant version string used for an item that does not have any backed up versions.
        /// </summary>
        private const string UnsetVersion = "-1";

        /// <summary>
        /// Initializes a new instance of the <see cref="VersionedId" /> class.
        /// </summary>
        /// <param name="id">The backup item identifier, without versioning.</param>
        /// <param name="name">The backup item name, if any.</param>
        /// <param name="version">The version number of the item.</param>
        public VersionedId(Variant id, string name, int version) : this(id, name, version < 0 ? UnsetVersion : version.ToString())
        {
        }

        /// <summary>
        /// Initializes a new instance of the VersionedId class.
        /// </summary>
        /// <param name="id">The backup item identifier, without versioning.</param>
        /// <param name="name">The backup item name, if any.</param>
        /// <param name="version">The version number of the item.</param>
        protected VersionedId(Variant id, string name, string version)
        {
            // Version is kept as a string. The public constructor maps any negative version to
            // UnsetVersion, so -1 and -5 both produce an id with no version.
            InnerId = id;
            Version = version;
            Name = name;
        }

        /// <summary>
        /// Gets the name of the item.
        /// </summary>
        public string Name { get; private set; }

        /// <summary>
        /// Gets the inner, non-versioned identifier.
        /// </summary>
        /// <value>The inner, non-versioned identifier.</value>
        public Variant InnerId { get; private set; }

        /// <summary>
        /// Gets the item's version number.
        /// </summary>
        public string Version { get; private set; }

        /// <summary>
        /// Gets the versioned id for the variant.
        /// </summary>
        /// <value>The versioned id for the variant.</value>
        public Variant Id
        {
            get
            {
                // Guids are written with format "N", 32 hex digits without hyphens, so the same
                // guid always gives the same id text. Other ids use their ToString form.
                var innerId = InnerId.IsGuid ? InnerId.AsGuid.ToString("N") : InnerId.ToString();
                // For example, name "A", a guid id and version 2 give "Name=A.Id=<32 hex
                // digits>.Version=2". With an unset version the ".Version" part is left out. Name
                // goes in as it is and may be null.
                return (Variant)(Version == UnsetVersion
                    ? "Name={0}.Id={1}".FormatWith(Name, innerId)
                    : "Name={0}.Id={1}.Version={2}".FormatWith(Name, innerId, Version));
            }
        }
    }
}
