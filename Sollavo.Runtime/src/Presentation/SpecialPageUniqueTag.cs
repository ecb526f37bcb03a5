namespace Sollavo.Runtime.Presentation
{
    /// <summary>
    /// Kinds of page elements that are not cells and get a special ViewPosId
    /// (ViewPosId.CreateSpecial) to tell them apart from cell positions.
    /// </summary>
    public enum SpecialPageUniqueTag
    {
        GraphicPresentation = 1,
    }
}
