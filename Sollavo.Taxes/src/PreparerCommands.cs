/*
 * Static slots for preparer and ERO commands: insert, remove and manage. Each stays null until
 * other code assigns an ICommand, and the Name constant gives the group a string key.
 */
using System.Windows.Input;

namespace Sollavo.Taxes
{
    public static class PreparerCommands
    {
        public const string Name = "PreparerCommands";

        public static ICommand ManagePreparers { get; set; }
        public static ICommand InsertPreparers { get; set; }
        public static ICommand InsertPreparer { get; set; }
        public static ICommand InsertERO { get; set; }
        public static ICommand RemovePreparer { get; set; }
        public static ICommand RemoveERO { get; set; }
        public static ICommand RemovePreparerAndERO { get; set; }
    }
}
