/*
 * Lists expanded sections and looks one up either by view position or by section name.
 */
using System.Collections.Generic;

namespace Sollavo.Core.Layout
{
    public interface IHasExpandedSections
    {
        IEnumerable<IExpandedSection> ExpandedSections { get; }

        IExpandedSection GetExpandedSection(ViewPosId viewPos);

        IExpandedSection GetExpandedSection(string sectionName);
    }
}
