/*
 * Declares a static calc form master identified by a FormMasterId. It exposes sheets and named
 * references looked up by string, sheet presentation names, form key naming, an observable of
 * updated uniform ids, and SaveAst. Sheets declared alongside it name it as their navigable parent
 * type.
 */
using Sollavo.Core;
using Sollavo.Core.Collections;
using Sollavo.Core.Metadata;

using Sollavo.Runtime.Structure.Forms.Masters;
using Sollavo.Runtime.Structure.Forms.Masters.Storage;
using Sollavo.Runtime.UI;
using Sollavo.Runtime.UniformIds;
using System;

namespace Sollavo.Runtime.Structure.Forms.Static
{
    /// <summary>
    /// Low level interface for a static calc form - which, in practice, is a 'form master'
    /// </summary>
    public interface IStaticCalcForm :
        IMetadataItemProvider,
        INavigable<FormMasterId>,
        INavigableByUniformId,
        IHasUniformId,
        IIdentifiable<FormMasterId>,
        INotifyModelUpdated
    {
        String FormKeyName { get; set; }
        String FormKeyOriginalTableName { get; set; }
        IItemProvider<string, IStaticCalcSheet> Sheets { get; }
        IItemProvider<string, IStaticCalcNamedReference> NamedReferences { get; }
        IStaticCalcSheetPresentationNames PresentationNames { get; }

        IObservable<IUniformId> ModelUpdated { get; }

        void SaveAst();
    }
}
