namespace Sollavo.Taxes
{
    /// <summary>How a history navigation moved: one point back, one forward, or straight to a point.</summary>
    public enum HistoryNavigateDirection
    {
        Backward,
        Forward,
        Direct
    }
}
