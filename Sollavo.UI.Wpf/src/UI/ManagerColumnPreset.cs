/*
 * A named column set, shown by its caption and compared by its resource key.
 */
using System;
using System.Collections.Generic;

namespace Sollavo.UI.Wpf.UI
{
    public class ManagerColumnPreset : IEquatable<ManagerColumnPreset>
    {
        public string Caption { get; set; }
        public string ResourceKey { get; set; }
        public IEnumerable<string> Columns { get; set; }

        public override string ToString()
        {
            return Caption;
        }

        /// <summary>
        /// Only ResourceKey counts, so presets that differ in Caption or Columns but share a key
        /// are equal.
        /// </summary>
        public bool Equals(ManagerColumnPreset other)
        {
            return ResourceKey == other.ResourceKey;
        }
    }
}
