/*
 * Holds the data for choosing a direct-navigation target. The event args carry a navigation type,
 * the offered targets and a settable SelectedTarget. Each JumpToOption describes one target for
 * display.
 */
using System;
using System.Collections.Generic;

using Sollavo.Runtime.Structure.Forms.Client;

namespace Sollavo.Infrastructure
{
    public class ChooseDirectNavigationTargetEventArgs : EventArgs
    {
        public string DirectNavigationType { get; set; }

        public IEnumerable<JumpToOption> AvailableTargets { get; set; }

        public JumpToOption SelectedTarget { get; set; }
    }

    public class JumpToOption
    {
        public NavigationTarget Target { get; set; }

        public bool ExistsInFormset { get; set; }

        public string DisplayName { get; set; }

        public string Description { get; set; }

        public string SheetName { get; set; }

        public string Value { get; set; }
    }
}
