namespace Sollavo.IntelliForms.BaseModels.Interfaces.Forms
{
    using System;

    using Sollavo.Runtime.Presentation;

    /// <summary>
    /// Takes the user to the start cell of each sheet of one formset view, the first time the
    /// sheet is shown; Dispose ends its watch of the formset.
    /// </summary>
    public interface IIfStartCellProcessor : IStartCellProcessor, IDisposable
    {
    }
}
