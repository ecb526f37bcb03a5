/*
 * Declares the manager of sheet views for one form, identified by FormKey; it stores view state
 * and is disposable. It lists all view descriptions and the ones currently available, with
 * observables for additions and removals. It creates sheet view models for an owner from a view id
 * and context, and maps elements to view locations. The owner type is contravariant, so a manager
 * for a base owner type can stand in where a derived owner type is expected.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Windows;
using Prism.Regions;
using Sollavo.Core;
using Sollavo.Core.Collections;
using Sollavo.Core.Metadata;
using Sollavo.Core.Model;
using Sollavo.Core.Values;
using Sollavo.Runtime.Calculation.Values;
using Sollavo.Runtime.Calculation.Reference;
using Sollavo.Runtime.Presentation;
using Sollavo.Runtime.Presentation.Layout;
using Sollavo.Runtime.Structure.Forms;
using Sollavo.Runtime.Structure.Forms.Active;
using Sollavo.Runtime.Structure.Forms.Common;
using Sollavo.Runtime.Structure.Forms.Data;
using Sollavo.Runtime.Structure.Forms.StoredFormset.Storage;
using Sollavo.Runtime.UI.ViewModel;
using Sollavo.Core.Matrix;
using System.Reactive.Subjects;

using Sollavo.Runtime.UniformIds;
using System.Collections.Immutable;
using Sollavo.Runtime.Structure.Forms.Static;
using Sollavo.Runtime.Calculation.Validation;
using Sollavo.Runtime.Diagnostics;
using Sollavo.Runtime.Calculation.Ast;
using System.Reactive;

namespace Sollavo.Runtime.UI.ViewModel
{
    public interface IFormViewManager<in TViewModelOwner>
        : IIdentifiable<FormKey>, IViewStateStore, IDisposable
    {
        IEnumerable<ISheetViewInfo> AllViews { get; }

        IEnumerable<IAvailableSheetView> AvailableViews { get; }
        IObservable<IAvailableSheetView> AvailableViewAdded { get; }
        IObservable<IAvailableSheetView> AvailableViewRemoved { get; }

        ISimpleSheetViewModel CreateView(TViewModelOwner owner, Guid sheetViewId, INavigableByUniformId viewContext);

        /// <summary>
        /// Returns a sequence, so one element may map to several locations within a single view and
        /// context.
        /// </summary>
        IEnumerable<IUniformId> GetViewLocations(Guid sheetViewId, INavigableByUniformId viewContext, IUniformId element);

        // drawing
        IWatermarkProvider WatermarkProvider { get; }

        // metadata
        IMetadata FormPresentationMetadata { get; }

        bool CreateViewIncludesHiddenSheets { get; set; }

        bool CheckViewVisibility(Guid sheetViewId);

        ICellObservable<ICell> CreateCellObservable(INavigableByUniformId id);
    }
}
