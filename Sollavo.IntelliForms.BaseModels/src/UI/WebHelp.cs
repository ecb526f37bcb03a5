using System.Windows;
using Sollavo.Taxes;

namespace Sollavo.IntelliForms.BaseModels.UI
{
    /// <summary>
    /// The help keyword a window shows on F1: kept in the inherited HelpKeyword of Sollavo.Taxes' Help, whose
    /// F1 handler opens that topic.
    /// </summary>
    public static class WebHelp
    {
        public static void SetHelpKeyword(DependencyObject obj, string value)
        {
            Help.SetHelpKeyword(obj, value);
        }
    }
}
