/*
 * Answers whether a row or column index is visible, optionally for a given record. It also reacts
 * to a binding action on a row or column identified by uniform id, and signals through an
 * observable when a redraw is needed; it is disposable.
 */
using System;
using Sollavo.Core.Data;
using Sollavo.Core.Matrix;
using Sollavo.Runtime.Presentation.Records;
using Sollavo.Runtime.UniformIds;

namespace Sollavo.Runtime.Presentation.Layout
{
    public interface IRowColVisibilityResolver : IDisposable
    {
        bool GetIsVisible(MatrixAxis axis, int index);
        bool GetIsVisible(MatrixAxis axis, int index, int record);
        void HandleRowColVisibility(IUniformId uniformId, MatrixAxis matrixAxis, BindingAction action);
        IObservable<UnusedType> RedrawRequired { get; }
    }
}
