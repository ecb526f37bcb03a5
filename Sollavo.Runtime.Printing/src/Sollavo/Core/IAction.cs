namespace Sollavo.Core
{
    /// <summary>
    /// A change that was made and can be taken back.
    /// </summary>
    public interface IAction
    {
        void Undo();
    }
}
