using Sollavo.Core.Values;

namespace Sollavo.Runtime.Controls.Datagrid.UserLists
{
    /// <summary>
    /// A saved user list template: its name and the list (columns and rows) in the form
    /// UserListManager.SaveListToVariant makes and LoadListFromVariant reads.
    /// </summary>
    public class CustomUserListData
    {
        public string Name { get; set; }

        public Variant ListData { get; set; }

        public override string ToString()
        {
            return Name;
        }
    }
}
