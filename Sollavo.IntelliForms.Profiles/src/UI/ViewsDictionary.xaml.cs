namespace Sollavo.IntelliForms.Profiles.UI
{
    public partial class ViewsDictionary
    {
    }
}
