namespace Sollavo.Runtime.Calculation
{
    /// <summary>
    /// Marks the intrusive list that owns a calculation node, so a node sits in one list at a time.
    /// </summary>
    internal interface ICalculationNodeIntrusiveList
    {
    }
}
