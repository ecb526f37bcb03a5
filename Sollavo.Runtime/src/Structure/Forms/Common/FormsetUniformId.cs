/*
 * Defines the axes that uniform ids are built on, plus three preset ids for the current formset,
 * form and sheet. FormsetUniformIdAxis holds integer axis ids for switching on a segment's axis,
 * and one shared UniformIdAxis instance per kind of segment, each with its own number and display
 * name. FormsetUniformId's static constructor links three UniformId objects into a parent chain
 * over the Current* axes. Reading any FormsetUniformId field first runs the FormsetUniformIdAxis
 * initializers, so the axes exist before the chain is built.
 */
using Sollavo.Runtime.UniformIds;

namespace Sollavo.Runtime.Structure.Forms.Common
{
    public static class FormsetUniformId
    {
        /// <summary>
        /// Never assigned, so it stays null, and each preset id below is built with this null
        /// value.
        /// </summary>
        public static readonly object NullFormsetUniformIdValue;
        public static IUniformId CurrentFormset;
        public static IUniformId CurrentForm;
        public static IUniformId CurrentSheet;

        /// <summary>
        /// The order of these lines matters because each id takes the one built before it as its
        /// parent. CurrentSheet chains to CurrentForm, then to CurrentFormset, whose parent is
        /// null. Swapping the lines would pass a still-null field as the parent and cut the chain.
        /// </summary>
        static FormsetUniformId()
        {
            CurrentFormset = new UniformId(null, FormsetUniformIdAxis.CurrentFormset, NullFormsetUniformIdValue);
            CurrentForm = new UniformId(CurrentFormset, FormsetUniformIdAxis.CurrentForm, NullFormsetUniformIdValue);
            CurrentSheet = new UniformId(CurrentForm, FormsetUniformIdAxis.CurrentSheet, NullFormsetUniformIdValue);
        }
    }

    public static class FormsetUniformIdAxis
    {
        /// <summary>
        /// Axis ids for switches over IUniformIdSegment.Axis.AxisId. The operator ids are those of
        /// the CurrentFormset, CurrentForm and CurrentSheet axes; no axis is registered at the
        /// parameter and patch reference ids.
        /// </summary>
        public const int FormsetAxisId = (int)FormsetDomainAxes.Formset;
        public const int FormAxisId = (int)FormsetDomainAxes.Form;
        public const int SheetAxisId = (int)FormsetDomainAxes.Sheet;
        public const int FormsetOperatorAxisId = (int)FormsetDomainAxes.CurrentFormset;
        public const int FormOperatorAxisId = (int)FormsetDomainAxes.CurrentForm;
        public const int SheetOperatorAxisId = (int)FormsetDomainAxes.CurrentSheet;
        /// <summary>
        /// Unlike the ids above, these are fixed literals rather than casts from FormsetDomainAxes.
        /// </summary>
        public const int FormsetParameterAxisId = 5;
        public const int FormParameterAxisId = 6;
        public const int PatchReferenceAxisId = 7;

        /// <summary>
        /// Each axis gets a distinct number from 10 to 30. Several axes share a constructor type,
        /// for example UniformIdAxisString backs eight of them. Most take a second name after the
        /// display name.
        /// </summary>
        public static readonly UniformIdAxis Formset = new UniformIdAxisString(10, "Formset", "Id");
        public static readonly UniformIdAxis FormInstance = new UniformIdAxisFormKey(11, "Form", "FormKey");
        public static readonly UniformIdAxis FormMaster = new UniformIdAxisFormMaster(17, "Master", "MasterId");
        public static readonly UniformIdAxis Sheet = new UniformIdAxisString(12, "Sheet", "Name");
        public static readonly UniformIdAxis MatrixCell = new UniformIdAxisMatrixPos(13, "MatrixCell", "Position");
        public static readonly UniformIdAxis MatrixRange = new UniformIdAxisMatrixRange(29, "MatrixRange", "Position");
        public static readonly UniformIdAxis LocalName = new UniformIdAxisString(14, "LocalName", "Name");
        public static readonly UniformIdAxis GlobalName = new UniformIdAxisString(15, "GlobalName", "Name");
        public static readonly UniformIdAxis Metadata = new UniformIdAxisString(16, "Metadata", "Name");
        public static readonly UniformIdAxis NamedCell = new UniformIdAxisString(18, "NamedCell", "Name");
        /// <summary>
        /// The three Current* axes take no second name. They are declared out of numeric order,
        /// which is harmless because each initializer stands alone.
        /// </summary>
        public static readonly UniformIdAxis CurrentSheet = new UniformIdAxisCurrentSheet(21, "CurrentSheet");
        public static readonly UniformIdAxis CurrentForm = new UniformIdAxisCurrentForm(20, "CurrentForm");
        public static readonly UniformIdAxis CurrentFormset = new UniformIdAxisCurrentFormset(19, "CurrentFormset");
        public static readonly UniformIdAxis FormsetView = new UniformIdAxisGuid(22, "FormsetView", "Id");
        public static readonly UniformIdAxis FormView = new UniformIdAxisFormKey(23, "FormView", "FormKey");
        public static readonly UniformIdAxis SheetView = new UniformIdAxisGuid(24, "SheetView", "ViewId");
        public static readonly UniformIdAxis SheetViewInstance = new UniformIdAxisGuid(25, "SheetViewInstance", "InstanceId");
        public static readonly UniformIdAxis ElementView = new UniformIdAxisViewPosId(26, "ElementView", "ViewId");
        public static readonly UniformIdAxis PositionedCell = new UniformIdAxisRectDimension(27, "PositionedCell", "Position");
        public static readonly UniformIdAxis FormPresentation = new UniformIdAxisString(28, "FormPresentation", "Name");
        public static readonly UniformIdAxis DeepLink = new UniformIdAxisString(30, "DeepLink", "DeepLink");
    }
}
