/*
 * Gathers, through MEF ImportMany, every exported MetadataKey that carries IPreferenceInfo
 * metadata; the Lazy wrappers delay building each key until its Value is read.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using Sollavo.IntelliForms.Infrastructure.Interfaces;
using Sollavo.Metadata;

namespace Sollavo.IntelliForms.Preferences
{
    [Export(typeof(PreferenceItemsResolver))]
    public class PreferenceItemsResolver
    {
        [ImportingConstructor]
        public PreferenceItemsResolver([ImportMany]IEnumerable<Lazy<MetadataKey, IPreferenceInfo>> preferenceItems)
        {
            PreferenceItems = preferenceItems;
        }

        public IEnumerable<Lazy<MetadataKey, IPreferenceInfo>> PreferenceItems { get; private set; }
    }
}
