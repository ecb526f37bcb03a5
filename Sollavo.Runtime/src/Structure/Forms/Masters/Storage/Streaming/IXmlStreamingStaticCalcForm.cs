/*
 * Declares the streaming form master, which extends IStaticCalcForm and re-declares many of its
 * members with new, so callers typed to this interface get the same surface plus streaming
 * members. Besides sheets, named references and metadata, it converts integers to strings, builds
 * child ids and references from XML elements, records a formula AST per cell, and exposes
 * optimization info per sheet.
 */
using Prism.Events;
using Sollavo.Core;
using Sollavo.Core.Collections;
using Sollavo.Core.Metadata;
using Sollavo.Runtime.Calculation.Ast;
using Sollavo.Runtime.Structure.Forms.Static;
using Sollavo.Runtime.UniformIds;
using System;
using System.Xml.Linq;
using Sollavo.Core.IO;
using Sollavo.Core.Storage;

namespace Sollavo.Runtime.Structure.Forms.Masters.Storage.Streaming
{
    /// <summary>
    /// The interface for the form master that supports streaming access.
    /// </summary>
    public interface IXmlStreamingStaticCalcForm :
        IStaticCalcForm,
        IMetadataItemProvider,
        INavigable<FormMasterId>,
        INavigableByUniformId,
        IHasUniformId,
        IIdentifiable<FormMasterId>,
        INotifyModelUpdated,
        IConverter<int, String>,
        IClearable
    {
        void Clear();

        string Convert(int input);

        /// <summary>
        /// The new keyword hides the inherited IStaticCalcForm member of the same signature; an
        /// implementation has to satisfy both, and if they differ, callers see different values
        /// depending on the static type they hold.
        /// </summary>
        new string FormKeyName { get; set; }
        new string FormKeyOriginalTableName { get; set; }

        new IItemProvider<string, IStaticCalcSheet> Sheets { get; }
        new IItemProvider<string, IStaticCalcNamedReference> NamedReferences { get; }
        new IItemProvider<MetadataKey, IMetadataValue> MetadataValues { get; }

        new IStaticCalcSheetPresentationNames PresentationNames { get; }

        new IObservable<IUniformId> ModelUpdated { get; }

        new INavigableByUniformId ParentNavigator { get; }

        new FormMasterId Id { get; }
        new IUniformId UniformId { get; }

        void SaveAst();
        void Notify(IUniformId id);
        IHasUniformId GetChild(IUniformIdSegment segment);
        void SetFormMasterId(FormMasterId id);
        void AddAstForCell(string sheetName, IStaticCalcCell cell, IAstNode formulaAst);

        IUniformId CreateChildId(IUniformIdSegment segment);
        string ToString();

        IItemProvider<MetadataKey, IMetadataValue> CreateMetadataProvider(string metaIndices);
        /// <summary>
        /// The constraints require the owning context to be navigable by TKey, to be a uniform id
        /// itself, and to raise model-updated notifications, and they require the key to be
        /// comparable and equatable.
        /// </summary>
        IStaticCalcNamedReference CreateRef<TContext, TKey>(TContext context, XElement refElement)
            where TContext : INavigable<TKey>, IUniformId, INotifyModelUpdated
            where TKey : IComparable<TKey>, IEquatable<TKey>;

        bool HasAstInfo { get; }


        SheetOptimizationInfo GetOptimizationInfoForSheet(string Name);
    }
}
