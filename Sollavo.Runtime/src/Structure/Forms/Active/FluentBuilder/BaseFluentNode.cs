/*
 * Builds formsets, forms, sheets and cells through chained calls, with each builder node wrapping
 * the matching runtime object and caching its children by id. A formset is the root; forms, sheets
 * and cells hold their parent so any node can step up or sideways, and navigation calls on a lower
 * node forward to its parent. The root also remembers the most recently reached form, sheet and
 * cell, and GetValue on the root resolves a reference against the most specific of those.
 * Recalculate from any node ends at the formset.
 */
using System;
using System.Collections.Generic;
using Sollavo.Core.Collections;
using Sollavo.Core.Matrix;
using Sollavo.Core.Values;
using Sollavo.Runtime.Calculation.Values;
using Sollavo.Runtime.Structure.Forms.Active.Standard;
using Sollavo.Runtime.Structure.Forms.Client;
using Sollavo.Runtime.Structure.Forms.Common;
using Sollavo.Runtime.UniformIds;

namespace Sollavo.Runtime.Structure.Forms.Active.FluentBuilder
{
    /// <summary>
    /// Caches children by id, so asking twice for the same id returns the same builder node
    /// wrapping the same runtime object.
    /// </summary>
    public abstract class BaseFluentNode<TSelf, TSelfID, TChild, TChildId> where TSelf: class
    {
        private readonly TSelfID _id;

        private readonly System.Collections.Generic.Dictionary<TChildId, TChild> _children =
            new System.Collections.Generic.Dictionary<TChildId, TChild>();


        protected BaseFluentNode(TSelfID id)
        {
            _id = id;
        }

        public TSelfID Id => _id;

        protected abstract TChildId MakeChildId(int nextIdNum);
        protected abstract TChild MakeChild(TSelf parent, TChildId id);

        /// <summary>
        /// Returns the cached child if present; otherwise MakeChild builds it with this node as
        /// parent, and it is stored before being returned.
        /// </summary>
        public TChild Child(TChildId id)
        {
            if (_children.TryGetValue(id, out TChild val))
            {
                return val;
            }
            val = MakeChild(this as TSelf, id);
            _children[id] = val;
            return val;
        }

        /// <summary>
        /// Numbers from the current child count plus one, e.g. a formset with two forms yields
        /// "Form3"; if that id was already used by name, Child() returns that existing node rather
        /// than a new one.
        /// </summary>
        public TChildId NextChildId()
        {
            return MakeChildId(_children.Count + 1);
        }

        public TChild Child()
        {
            return Child(NextChildId());
        }
    }

    public class FCell<TValue> : LeafFluentNode<FSheet<TValue>, string, FCell<TValue>, MatrixPos> where TValue: class
    {
        private readonly ICell _cell;

        public ICell Inner => _cell;

        internal FCell(FSheet<TValue> parent, MatrixPos pos) : base(parent, pos)
        {
            // Looks up the runtime cell at this position in the parent sheet's cell collection,
            // passing true as the second argument.
            _cell = parent.Object.SpreadsheetCells.GetItem(pos, true);
        }

        /// <summary>
        /// Cell calls forward to the parent sheet, so chained cells stay on the same sheet; Sheet
        /// and Form calls go further up.
        /// </summary>
        public FCell<TValue> Cell(string pos, string value) => Parent.Cell(pos, value);

        public FCell<TValue> Cell(string pos, RuntimeValue value) => Parent.Cell(pos, value);

        public FCell<TValue> Cell(string pos) => Parent.Cell(pos);

        public FSheet<TValue> Sheet(string name) => Parent.Sheet(name);

        public FSheet<TValue> Sheet() => Parent.Sheet();

        public FForm<TValue> Form(string name) => Parent.Form(name);

        public FForm<TValue> Form() => Parent.Form();

        internal void SetFormula(string formula)
        {
            Parent.Object.SetCellFormula(Id, formula);
        }

        internal void SetValue(RuntimeValue value)
        {
            Parent.Object.SetCellRuntimeValue(Id, value);
        }

        /// <summary>
        /// Stores the cell's current formula under the CellOriginalFormula metadata key, getting or
        /// creating that metadata item first.
        /// </summary>
        public FCell<TValue> MakeOriginal()
        {
            _cell.MetadataValues.GetOrCreateItem(StandardRuntimeMetadata.CellOriginalFormula,
                    out bool _)
                .Value = _cell.Formula;
            return this;
        }

        public RuntimeValue GetValue()
        {
            return Parent.Object.GetCellRuntimeValue(Id);
        }

        public FCell<TValue> ExecuteWithValue(string reference, Action<RuntimeValue> func)
        {
            func(GetValue(reference));
            return this;
        }

        public FCell<TValue> ExecuteWithValue(Action<RuntimeValue> func)
        {
            func(GetValue());
            return this;
        }

        public RuntimeValue GetValue(string reference) => Parent.GetValue(reference);

        public FCell<TValue> Recalculate()
        {
            Parent.Recalculate();
            return this;
        }

        public bool HasOverride => _cell.IsOverridden();

        public FCell<TValue> ClearOverride()
        {
            _cell.ClearOverride();
            return this;
        }

        /// <summary>
        /// Reaches the other cell through Parent.Child, which does not update the formset's last
        /// cell the way FSheet.Cell does.
        /// </summary>
        public FCell<TValue> ClearOverride(string reference)
        {
            return Parent.Child(MatrixPos.Parse(reference)).ClearOverride();
        }

        public FCell<TValue> Name(string name)
        {
            Inner.Sheet.Form.DefineName(name, Inner.UniformId);
            return this;
        }

        /// <summary>
        /// Order matters: the current value's Variant is copied to StaticValue before Value is
        /// reset to Unset.
        /// </summary>
        public FCell<TValue> MakeStatic()
        {
            _cell.StaticValue = _cell.Value.Variant;
            _cell.Value = RuntimeValue.Unset;
            return this;
        }
    }

    public class FForm<TValue> : FluentNode<
        FFormset<TValue>, 
        string, 
        FForm<TValue>, 
        string, 
        FSheet<TValue>, 
        string> where TValue: class
    {
        private readonly IForm _form;

        internal FForm(FFormset<TValue> parent, string name, string originalTableName = null) : base(parent, name)
        {
            // The form key carries the name, the optional original table name and the constant 1.
            _form = ((IFormProvider)parent.Object).Forms.GetItem(new FormKey(name, originalTableName, 1), true);
        }

        public IForm Object => _form;

        public string Name => Id;

        /// <summary>
        /// Each call goes through Sheet(), which adds the next numbered sheet, so two calls here
        /// write to two different sheets.
        /// </summary>
        public FCell<TValue> Cell(string pos, string value) => Sheet().Cell(pos, value);

        public FCell<TValue> Cell(string pos, RuntimeValue value) => Sheet().Cell(pos, value);

        /// <summary>
        /// Routing through SetLastSheet makes this sheet, and its form, the formset's current
        /// context.
        /// </summary>
        public FSheet<TValue> Sheet(string name) => Parent.SetLastSheet(Child(name));

        public FSheet<TValue> Sheet() => Parent.SetLastSheet(Child());

        public FForm<TValue> Form(string name) => Parent.Form(name);

        public FForm<TValue> Form() => Parent.Form();

        /// <summary>
        /// Unnamed sheets are numbered in creation order: "Sheet1", "Sheet2" and so on.
        /// </summary>
        protected override string MakeChildId(int nextIdNum)
        {
            return "Sheet" + nextIdNum;
        }

        protected override FSheet<TValue> MakeChild(FForm<TValue> parent, string id)
        {
            return new FSheet<TValue>(parent, id);
        }

        public RuntimeValue GetValue(string reference) => _form.ResolveReferenceToRuntimeValue(reference);

        public FForm<TValue> Recalculate()
        {
            Parent.Recalculate();
            return this;
        }

        public FForm<TValue> ExecuteWithValue(string reference, Action<RuntimeValue> func)
        {
            func(GetValue(reference));
            return this;
        }
    }

    public static class FFormset
    {
        public static FFormset<Variant> Create()
        {
            // Entry point: builds a formset over a new FormsetHost with Variant as the value type.
            return new FFormset<Variant>(new FormsetHost(true, false));
        }
    }

    public class FFormset<TValue>: BaseFluentNode<FFormset<TValue>, string, FForm<TValue>, string> where TValue: class
    {
        private readonly IFormset _return;
        /// <summary>
        /// Current context for GetValue; SetLastForm, SetLastSheet and SetLastCell keep the three
        /// consistent, clearing the deeper fields whenever a shallower one moves.
        /// </summary>
        private FForm<TValue> _lastForm;
        private FCell<TValue> _lastCell;
        private FSheet<TValue> _lastSheet;

        /// <summary>
        /// Without a name the formset is created as "Return1".
        /// </summary>
        public FFormset(IFormsetHost host): base("Return1")
        {
            _return = host.CreateFormset(Id);
        }

        public FFormset(IFormsetHost host, string name): base(name)
        {
            _return = host.CreateFormset(name);
        }

        public string Name => Id;

        public IFormset Object => _return;

        internal FForm<TValue> SetLastForm(FForm<TValue> form)
        {
            _lastForm = form;
            _lastSheet = null;
            _lastCell = null;
            return form;
        }

        internal FSheet<TValue> SetLastSheet(FSheet<TValue> sheet)
        {
            _lastForm = sheet.Parent;
            _lastSheet = sheet;
            _lastCell = null;
            return sheet;
        }

        internal FCell<TValue> SetLastCell(FCell<TValue> cell)
        {
            _lastForm = cell.Parent.Parent;
            _lastSheet = cell.Parent;
            _lastCell = cell;
            return cell;
        }

        protected override string MakeChildId(int nextIdNum)
        {
            return "Form" + nextIdNum;
        }

        protected override FForm<TValue> MakeChild(FFormset<TValue> parent, string id)
        {
            return new FForm<TValue>(parent, id);
        }

        /// <summary>
        /// These shortcuts each call Form() first, which adds a new numbered form with a new sheet,
        /// so repeated calls do not share a sheet.
        /// </summary>
        public FCell<TValue> Cell(string pos, string value) => Sheet().Cell(pos, value);
        public FCell<TValue> Cell(string pos, RuntimeValue value) => Sheet().Cell(pos, value);
        public FSheet<TValue> Sheet() => Form().Sheet();

        public FSheet<TValue> Sheet(string name) => Form().Sheet(name);

        public FForm<TValue> Form(string name) => SetLastForm(Child(name));

        public FForm<TValue> Form() => SetLastForm(Child());

        /// <summary>
        /// Resolves against the deepest remembered context: a last cell resolves through its sheet,
        /// then a last sheet, then a last form, and only when none is set does the formset itself
        /// resolve it.
        /// </summary>
        public RuntimeValue GetValue(string reference)
        {
            if (_lastCell != null)
            {
                return _lastCell.GetValue(reference);
            }

            if (_lastSheet != null)
            {
                return _lastSheet.GetValue(reference);
            }

            if (_lastForm != null)
            {
                return _lastForm.GetValue(reference);
            }

            return _return.ResolveReferenceToRuntimeValue(reference);
        }

        public FFormset<TValue> Recalculate()
        {
            // Every node's Recalculate ends up here, calling Recalculate(false) on the runtime
            // formset.
            Object.Recalculate(false);
            return this;
        }

        public FFormset<TValue> ExecuteWithValue(string reference, System.Action<RuntimeValue> func)
        {
            func(GetValue(reference));
            return this;
        }
    }

    public abstract class FluentNode<TParent, TParentId, TSelf, TSelfID, TChild, TChildId>:
        BaseFluentNode<TSelf, TSelfID, TChild, TChildId> where TParent: BaseFluentNode<TParent, TParentId, TSelf, TSelfID> where TSelf: class
    {
        private readonly TParent _parent;

        protected FluentNode(TParent parent, TSelfID id) : base(id)
        {
            _parent = parent;
        }

        public TParent Parent => _parent;

        /// <summary>
        /// Returns the parent's child with that id, reusing it if it already exists.
        /// </summary>
        public TSelf Sibling(TSelfID id) => _parent.Child(id);

        public TSelf Sibling() => _parent.Child();
    }

    public class FSheet<TValue> : FluentNode<FForm<TValue>, 
        string, 
        FSheet<TValue>, 
        string, 
        FCell<TValue>, 
        MatrixPos> where TValue: class
    {
        private readonly ISheet _sheet;

        internal FSheet(FForm<TValue> parent, string name) : base(parent, name)
        {
            _sheet = ((ISheetProvider)parent.Object).Sheets.GetItem(name, true);
        }

        public ISheet Object => _sheet;

        public string Name => Id;

        public FSheet<TValue> Sheet(string name) => Parent.Sheet(name);

        public FSheet<TValue> Sheet() => Parent.Sheet();

        public FForm<TValue> Form(string name) => Parent.Form(name);

        public FForm<TValue> Form() => Parent.Form();

        public FCell<TValue> Cell(string pos)
        {
            // The position is parsed with MatrixPos.Parse, and the cell becomes the formset's last
            // cell even though nothing is written.
            var pos1 = MatrixPos.Parse(pos);
            var retval = Child(pos1);
            Parent.Parent.SetLastCell(retval);
            return retval;
        }

        public FCell<TValue> Cell(string pos, string value)
        {
            var pos1 = MatrixPos.Parse(pos);
            FCell<TValue> retval = Child(pos1);
            // A leading "=" marks a formula, stored without it: "=A1+1" sets formula "A1+1"; any
            // other text goes to SetValue as a RuntimeValue. value must not be null, since
            // StartsWith is called on it.
            if (value.StartsWith("="))
            {
                var formula = value.Substring(1);
                retval.SetFormula(formula);
            }
            else
            {
                retval.SetValue(value);
            }
            Parent.Parent.SetLastCell(retval);
            return retval;
        }

        public FCell<TValue> Cell(string pos, RuntimeValue value)
        {
            var pos1 = MatrixPos.Parse(pos);
            FCell<TValue> retval = Child(pos1);
            retval.SetValue(value);
            Parent.Parent.SetLastCell(retval);
            return retval;
        }

        /// <summary>
        /// Cells have no automatic numbering, so Child() without a position throws on a sheet.
        /// </summary>
        protected override MatrixPos MakeChildId(int nextIdNum)
        {
            throw new NotSupportedException();
        }

        protected override FCell<TValue> MakeChild(FSheet<TValue> parent, MatrixPos id)
        {
            return new FCell<TValue>(parent, id);
        }

        public RuntimeValue GetValue(string reference)
        {
            return _sheet.ResolveReferenceToRuntimeValue(reference);
        }

        public FSheet<TValue> Recalculate()
        {
            Parent.Recalculate();
            return this;
        }

        public FSheet<TValue> ExecuteWithValue(string reference, System.Action<RuntimeValue> func)
        {
            func(GetValue(reference));
            return this;
        }
    }

    /// <summary>
    /// Base for nodes with no children, such as cells, holding only a parent and an id.
    /// </summary>
    public abstract class LeafFluentNode<TParent, TParentId, TSelf, TSelfID>
    {
        private readonly TParent _parent;
        private readonly TSelfID _id;

        protected LeafFluentNode(TParent parent, TSelfID id)
        {
            _id = id;
            _parent = parent;
        }

        public TParent Parent => _parent;

        public TSelfID Id => _id;
    }
}
