/*
 * Describes how a preference is presented: its group and subgroup with a rank for each, its
 * caption, access text and tooltip, an optional custom editor type, and flags for hidable dialogs
 * and dev mode.
 */
using System;

namespace Sollavo.IntelliForms.Infrastructure.Interfaces
{
    public interface IPreferenceInfo
    {
        string Group { get; }
        double Rank { get; }
        string SubGroup { get; }
        double SubGroupRank { get; }
        string Caption { get; }
        string AccessText { get; }
        Type CustomEditorType { get; }
        string ToolTip { get; }
        bool IsHidableDialog { get; }
        bool IsDevModePreference { get; }
    }
}
