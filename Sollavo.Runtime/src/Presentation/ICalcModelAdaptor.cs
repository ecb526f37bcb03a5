using System;
using Sollavo.Runtime.Calculation.Formatting;
using Sollavo.Runtime.Calculation.Values;
using Sollavo.Runtime.Calculation.Values.Arrays;
using Sollavo.Runtime.Calculation.Reference;
using Sollavo.Runtime.Structure.Forms;
using Sollavo.Runtime.UniformIds;
using Sollavo.Core.Values;
using Sollavo.Core.Matrix;
using Sollavo.Core.Layout;
using Sollavo.Runtime.Structure.Forms.Active;

namespace Sollavo.Runtime.Presentation
{
    /// <summary>
    /// Describes the state of the Runtime Forms while the Adaptor decorator is operating on them. This should be
    /// valid along the lines of the other AD interfaces so that it can chain to the next decorator or to the final
    /// model.
    /// </summary>
    public interface ICalcModelAdaptor : IDisposable
    {
        /// <summary>
        /// Returns the id of the cell that holds the data behind cellId and outputs that cell; see
        /// CreateBackingCell when none exists yet.
        /// </summary>
        IUniformId ResolveBackingCell( IUniformId cellId, out ICell cell );
        /// <summary>
        /// Like ResolveBackingCell but creates the backing cell, so it changes the model.
        /// </summary>
        IUniformId CreateBackingCell( IUniformId cellId, out ICell cell );
        /// <summary>
        /// record selects the repetition; isSubCellElement reports whether the result is a part of
        /// a cell rather than the whole cell.
        /// </summary>
        IRuntimeElement ResolveEffectiveElement( IUniformId cellId, int record, out bool isSubCellElement );
        IRuntimeElement ResolveEffectiveElement( IRuntimeElement element );

        IUniformId ResolveActiveModelCell( IUniformId cellId, out ICell cell );
        IUniformId ResolveRelativeId( IUniformId id );
        /// <summary>
        /// When resolveMatrixRangeToFirstCell is true a range reference resolves to its first cell
        /// instead of the range.
        /// </summary>
        IUniformId ResolveActiveModelCellId( IReference reference, bool resolveMatrixRangeToFirstCell );
        bool IsArrayReferenceInBounds( IRuntimeElement element );
        FormattedValue GetCellValueAsText( ValueFormat format, IValueFormattingServices formattingServices, Variant value );
        /// <summary>
        /// Subscribers to Recalculated are notified after a recalculation completes.
        /// </summary>
        void Recalculate();
        void SetGlobalName( string identifier, IUniformId uniformId );

        string GetFormName( IUniformId id );
        ICellObservable<ICell> CreateCellObservable();
        void FireMacro( IUniformId targetId );

        IObservable<UnusedType> Recalculated {get;}


        void SetupDormantActivation( string dormantTypeStr );

        /// <summary>
        /// Diagnostic hook; activeViewPosition and selectedActiveModelCell give the command its
        /// context.
        /// </summary>
        void SendDebugCommand( string cmd, ViewPosId activeViewPosition, ICell selectedActiveModelCell );
    }

    /// <summary>
    /// Describes the API required by a concrete decorator.
    /// </summary>
    public interface ICalcModelAdaptorDecorator : ICalcModelAdaptor, IDisposable
    {
        /// <summary>
        /// This is the decorated subject of the decorator.
        /// </summary>
        ICalcModelAdaptor Adaptor{get;set;}
        /// <summary>
        /// While true, clients must not set properties on the forms.
        /// </summary>
        bool IsActivated { get; } // the adaptor signals when it is activated. Clients need to know so they can not set properties on the forms.
    }
}
