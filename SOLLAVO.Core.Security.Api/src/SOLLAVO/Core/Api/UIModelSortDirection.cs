namespace SOLLAVO.Core.Api
{
    /// <summary>Sort direction of a UI model; every spelling that the callers name is a member.</summary>
    public enum UIModelSortDirection
    {
        ASC = 0,
        Asc = 0,
        Ascending = 0,
        DESC = 1,
        Desc = 1,
        Descendant = 1,
        Descending = 1,
    }
}
