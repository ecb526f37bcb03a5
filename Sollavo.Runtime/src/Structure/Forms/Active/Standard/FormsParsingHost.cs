/*
 * Turns parsed formula references into reference objects for the forms runtime. CreateReference
 * picks a builder from the AST node's reference type. Each builder finds the sheet or name id the
 * node points at and passes it to one of two creators: the inherited _referenceCreator by default,
 * or PortableReferenceCreator.Creator with portable ids when forcePortable is set. Local forms use
 * the sheet that encloses the context, and explicit forms resolve their written form or sheet
 * qualifiers. Local names check the open lambda arguments first.
 */
using System;
using Sollavo.Runtime.Calculation;
using Sollavo.Runtime.Calculation.Ast;
using Sollavo.Runtime.Calculation.Functions;
using Sollavo.Runtime.Calculation.Parser;
using Sollavo.Runtime.Calculation.Reference;
using Sollavo.Runtime.UniformIds;
using System.Linq;
using Sollavo.Runtime.Structure.Forms.Common;

namespace Sollavo.Runtime.Structure.Forms.Active.Standard
{
    public class FormsParsingHost : ParsingHost
    {

        /// <summary>
        /// The function library and parser are fixed here; only the reference creator is supplied
        /// by the caller.
        /// </summary>
        public FormsParsingHost(IReferenceCreator referenceCreator)
            : base(Sollavo.Runtime.Calculation.Functions.FunctionLibrary.Default, new FormulaParser(), referenceCreator)
        {
        }

        /// <summary>
        /// Each case casts the node to the AST subtype for its reference type, so a node whose tag
        /// and class disagree fails with InvalidCastException. Any tag not listed throws
        /// ArgumentOutOfRangeException. The local cell and range builders can return null.
        /// </summary>
        public override IReference CreateReference(INavigableByUniformId context, AstReference astReference, bool forcePortable)
        {
            switch (astReference.ReferenceType)
            {
                case AstReferenceType.LocalCell:
                    return CreateLocalCellReference(context, (AstLocalCellReference)astReference, forcePortable);

                case AstReferenceType.ExplicitCell:
                    return CreateExplicitCellReference(context, (AstCellReference)astReference, forcePortable);

                case AstReferenceType.LocalRange:
                    return CreateLocalRangeReference(context, (AstLocalRangeReference)astReference, forcePortable);

                case AstReferenceType.ExplicitRange:
                    return CreateExplicitRangeReference(context, (AstRangeReference)astReference, forcePortable);

                case AstReferenceType.LocalName:
                    return CreateLocalNameReference(context, (AstLocalNameReference)astReference, forcePortable);

                case AstReferenceType.ExplicitName:
                    return CreateExplicitNameReference(context, (AstNameReference)astReference, forcePortable);

                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        private IReference CreateExplicitNameReference(INavigableByUniformId context, AstNameReference astReference, bool forcePortable)
        {
            // Unlike cells and ranges, names use the same sheet-and-form resolver whether or not
            // the result must be portable; only the final name id is converted.
            var sheetId = UniformIdReferenceResolutionHelper.ResolveRelativeSheetAndForm(context, astReference.FormOrSheet, astReference.Form);
            var nameId = UniformIdReferenceResolutionHelper.CreateNameId(context, sheetId, astReference.Name);

            if (!forcePortable)
                return _referenceCreator.CreateIndirectReference(context.UniformId, nameId);
            else
                return PortableReferenceCreator.Creator.CreateIndirectReference(context.UniformId, nameId.CreatePortableId());
        }

        private IReference CreateLocalNameReference(INavigableByUniformId context, AstLocalNameReference astReference, bool forcePortable)
        {
            var nm = astReference.Name;
            // Lambda arguments shadow formset names: if any frame on the lambda argument stack
            // lists this name, the reference targets an argument id. Example: inside a lambda with
            // argument x, a bare x means the argument even if a named variable x exists. The Count
            // test only skips the scan when no lambda is open.
            if (_lambdaArgumentStack.Count > 0 && _lambdaArgumentStack.Any(args => args.Contains(nm)))
            {
                // Argument references always use the portable creator, whatever forcePortable
                // says.
                return PortableReferenceCreator.Creator.CreateSimpleReference(context.UniformId, UniformId.CreateArgumentUniformId(nm));
            }

            // A null sheet id leaves the scoping of the bare name to CreateNameId and the context.
            var nameId = UniformIdReferenceResolutionHelper.CreateNameId(context, null, nm);

            if (!forcePortable)
                return _referenceCreator.CreateIndirectReference(context.UniformId, nameId);
            else
                return PortableReferenceCreator.Creator.CreateIndirectReference(context.UniformId, nameId.CreatePortableId());
        }

        private IReference CreateExplicitRangeReference(INavigableByUniformId context, AstRangeReference astReference, bool forcePortable)
        {
            // The sheet resolver, the creator and the id form all follow forcePortable.
            // ResolveRelativeSheet is used with a portable id, and ResolveToSheet with the plain
            // id. Changing one of the three without the others mixes the two forms.
            var sheetId = forcePortable
                              ? UniformIdReferenceResolutionHelper.ResolveRelativeSheet(context, astReference.FormOrSheet, astReference.Form)
                              : UniformIdReferenceResolutionHelper.ResolveToSheet(context, astReference.FormOrSheet, astReference.Form);

            var creator = forcePortable ? PortableReferenceCreator.Creator : _referenceCreator;
            var sheetIdToUse = forcePortable ? sheetId.CreatePortableId() : sheetId;

            // The range comes from the node's Position; only the two corner cells' absolute flags
            // are passed along.
            return creator.CreateRangeReference(context.UniformId, sheetIdToUse, astReference.Position,
                                       astReference.Cell1.RowIsAbsolute, astReference.Cell1.ColumnIsAbsolute,
                                       astReference.Cell2.RowIsAbsolute, astReference.Cell2.ColumnIsAbsolute);
        }

        private IReference CreateLocalRangeReference(INavigableByUniformId context, AstLocalRangeReference astReference, bool forcePortable)
        {
            // A local range has no sheet qualifier, so it targets the nearest sheet ancestor of
            // the context on the Sheet axis.
            var sheetNav = context.GetParentNavigator(FormsetUniformIdAxis.Sheet);

            // Outside any sheet no reference is built, and the caller gets null rather than an
            // exception.
            if (sheetNav == null)
                return null;

            var creator = forcePortable ? PortableReferenceCreator.Creator : _referenceCreator;
            var sheetId = forcePortable ? sheetNav.UniformId.CreatePortableId() : sheetNav.UniformId;

            return creator.CreateRangeReference(context.UniformId, sheetId, astReference.Position,
                                       astReference.Cell1.RowIsAbsolute, astReference.Cell1.ColumnIsAbsolute,
                                       astReference.Cell2.RowIsAbsolute, astReference.Cell2.ColumnIsAbsolute);
        }

        private IReference CreateExplicitCellReference(INavigableByUniformId context, AstCellReference astReference, bool forcePortable)
        {
            var sheetId = forcePortable
                              ? UniformIdReferenceResolutionHelper.ResolveRelativeSheet(context, astReference.FormOrSheet, astReference.Form)
                              : UniformIdReferenceResolutionHelper.ResolveToSheet(context, astReference.FormOrSheet, astReference.Form);

            var creator = forcePortable ? PortableReferenceCreator.Creator : _referenceCreator;
            var sheetIdToUse = forcePortable ? sheetId.CreatePortableId() : sheetId;

            // A single cell becomes a matrix cell reference carrying its position and its row and
            // column absolute flags.
            return creator.CreateMatrixCellReference(context.UniformId, sheetIdToUse, astReference.Cell.Position,
                                       astReference.Cell.RowIsAbsolute, astReference.Cell.ColumnIsAbsolute);
        }

        private IReference CreateLocalCellReference(INavigableByUniformId context, AstLocalCellReference astReference, bool forcePortable)
        {
            // Same as CreateLocalRangeReference: the enclosing sheet is the target, and the result
            // is null when there is none.
            var sheetNav = context.GetParentNavigator(FormsetUniformIdAxis.Sheet);

            if (sheetNav == null)
                return null;

            var creator = forcePortable ? PortableReferenceCreator.Creator : _referenceCreator;
            var sheetId = forcePortable ? sheetNav.UniformId.CreatePortableId() : sheetNav.UniformId;

            return creator.CreateMatrixCellReference(context.UniformId, sheetId, astReference.Cell.Position,
                                       astReference.Cell.RowIsAbsolute, astReference.Cell.ColumnIsAbsolute);
        }


    }
}
