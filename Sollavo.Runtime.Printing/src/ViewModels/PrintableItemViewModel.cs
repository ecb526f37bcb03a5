/*
 * Wraps a printable item as a node in a checkable, reorderable tree whose check state is
 * tri-state: it cascades down to children and rolls up to parents. Checking goes through
 * SetChecked, which pushes a definite value into every child while _cascading is set, then takes
 * its own state from the children and asks the parent to recompute. UpdateCheckedState ignores
 * these requests while cascading or loading, so a parent settles once rather than after each
 * child. LoadPrintableItemModel binds each node to its PrintableItemModel and renumbers child
 * order; LoadPrintPacketsSettings and LoadPrintPreferencesSettings then read and overwrite that
 * bound model. The four move commands share two availability flags, which UpdateMoveCanExecute
 * recomputes from the node's position among its parent's children.
 */
using System.Collections.Generic;
using System.Linq;
using Sollavo.Runtime.Printing.Models;
using Sollavo.Runtime.Printing.Services;
using Prism.Commands;

namespace Sollavo.Runtime.Printing.ViewModels
{
    /// <summary>
    /// Tree node whose generic base is parameterized with this type, so Parent and Children are
    /// themselves PrintableItemViewModel instances.
    /// </summary>
    public class PrintableItemViewModel : BaseTreeItemViewModel<PrintableItemViewModel>
    {
        /// <summary>
        /// Supplies the initial check state per item. It is null for nodes built with the
        /// single-argument or children constructors, and the loaders then skip resolver-based
        /// selection.
        /// </summary>
        private readonly IPrintSelectionResolver _selectionResolver;
        /// <summary>
        /// True while SetChecked pushes a value into the children, so their calls back into this
        /// node's UpdateCheckedState are ignored until this node computes its own state once.
        /// </summary>
        private bool _cascading;
        /// <summary>
        /// Set for the duration of LoadPrintableItemModel so UpdateCheckedState does nothing while
        /// the subtree is being rebound.
        /// </summary>
        private bool _loadingChildItems;
        /// <summary>
        /// True, false, or null when the children are mixed.
        /// </summary>
        private bool? _isChecked;
        private bool _approvalPending;
        /// <summary>
        /// _moveUpCanExecute gates both MoveUp and MoveTop, and _moveDownCanExecute gates both
        /// MoveDown and MoveBottom.
        /// </summary>
        private bool _moveUpCanExecute;
        private DelegateCommand<string> _moveUpCommand;
        private DelegateCommand<string> _moveTopCommand;
        private bool _moveDownCanExecute;
        private DelegateCommand<string> _moveDownCommand;
        private DelegateCommand<string> _moveBottomCommand;
        /// <summary>
        /// Order taken from the model at load time; LoadPrintPreferencesSettings restores
        /// PositionIndex to it.
        /// </summary>
        private int _defaultIndex;


        public PrintableItemViewModel(IPrintableItemBase item)
        {
            Item = item;
            // A non-blank nickname is appended, e.g. Name "Invoice" with Nickname "Copy" gives
            // "Invoice : Copy"; otherwise only the name is shown.
            _name = !string.IsNullOrWhiteSpace(item.Nickname) ? $"{item.Name} : {item.Nickname}" : item.Name;
            Nickname = item.Nickname;
            FormName = item.Name;
            _isChecked = false;
            _loadingChildItems = false;
            _isEnabled = true;
            // Groups take their approval flag from the group and are enabled only when the group
            // should print.
            if (item is PrintableItemGroup group)
            {
                ApprovalPending = group.ApprovalPending;
                IsEnabled = group.ShouldPrint;
            }
        }

        /// <summary>
        /// When a resolver is given, its answer becomes both the current state and InitialState;
        /// without one the node stays unchecked and InitialState stays null.
        /// </summary>
        public PrintableItemViewModel(IPrintableItemBase item, IPrintSelectionResolver selectionResolver,
            PrintableItemViewModel parent = null) : this(item)
        {
            _selectionResolver = selectionResolver;
            _parent = parent;

            if (selectionResolver == null) return;
            _isChecked = selectionResolver.ResolveSelection(item);
            InitialState = _isChecked;
        }

        /// <summary>
        /// Uses the supplied children instead of deriving them lazily from a group. Each child is
        /// re-parented here and the state is computed from them; a null list leaves the lazy path
        /// in place.
        /// </summary>
        public PrintableItemViewModel(IPrintableItemBase item, IEnumerable<PrintableItemViewModel> children)
            : this(item, null, null)
        {
            if (children == null) return;
            _children = children.ToList();
            _children.ForEach(child => child._parent = this);
            UpdateCheckedState();
            _childrenView = null;
        }

        public string Nickname { get; private set; }

        public string FormName { get; private set; }

        public bool? InitialState { get; private set; }


        /// <summary>
        /// Created on first access: a group's items become child nodes that share this node's
        /// resolver and point back to it, and any other item gets an empty list. The view handler
        /// recomputes the check state only while the view still holds children. This node's own
        /// move flags are refreshed once.
        /// </summary>
        public override List<PrintableItemViewModel> Children
        {
            get
            {
                if (_children == null)
                {
                    _children = Item is PrintableItemGroup
                        ? (Item as PrintableItemGroup).Items.Select(i => new PrintableItemViewModel(i, _selectionResolver, this)).ToList()
                        : new List<PrintableItemViewModel>();

                    ChildrenView.CollectionChanged += (sender, args) =>
                    {
                        if (ChildrenView.OfType<PrintableItemViewModel>().Any()) UpdateCheckedState();
                    };
                    UpdateMoveCanExecute();
                }

                return _children;
            }
        }

        public bool ApprovalPending
        {
            get { return _approvalPending; }
            private set
            {
                _approvalPending = value;
                NotifyPropertyChanged("ApprovalPending");
            }
        }

        /// <summary>
        /// Null only ever arises internally as the mixed state, so external callers may set true or
        /// false only.
        /// </summary>
        public bool? IsChecked
        {
            get { return _isChecked; }
            set
            {
                if (value == null) throw new System.ArgumentException("value", "Cannot manually set the IsChecked state to null.");
                SetChecked(value);
            }
        }

        public IPrintableItemBase Item { get; private set; }

        #region MoveItem commands

        /// <summary>
        /// Each command is created on first access. MoveUp and MoveTop read the same flag, so they
        /// are enabled together.
        /// </summary>
        public DelegateCommand<string> MoveUpCommand
        {
            get { return _moveUpCommand ?? (_moveUpCommand = new DelegateCommand<string>(MoveUpExecute, s => _moveUpCanExecute)); }
        }

        public DelegateCommand<string> MoveDownCommand
        {
            get { return _moveDownCommand ?? (_moveDownCommand = new DelegateCommand<string>(MoveDownExecute, s => _moveDownCanExecute)); }
        }

        public DelegateCommand<string> MoveBottomCommand
        {
            get { return _moveBottomCommand ?? (_moveBottomCommand = new DelegateCommand<string>(MoveBottomExecute, s => _moveDownCanExecute)); }
        }

        public DelegateCommand<string> MoveTopCommand
        {
            get { return _moveTopCommand ?? (_moveTopCommand = new DelegateCommand<string>(MoveTopExecute, s => _moveUpCanExecute)); }
        }

        #endregion

        #region Duplex Functions

        /// <summary>
        /// &amp;&amp; binds tighter than ||, so a null Item still falls through to checking the
        /// children. Any descendant requiring duplex makes this true, and reading Children may
        /// create the child nodes.
        /// </summary>
        public bool HasDuplexRequired()
        {
            return Item != null && Item.DuplexPrintOption == DuplexPrintOption.DuplexRequired || Children.Any(i => i.HasDuplexRequired());
        }

        #endregion

        #region IPositionalItem implementation

        /// <summary>
        /// After a swap, both nodes recompute their move flags, because either may now be first or
        /// last.
        /// </summary>
        public override void SwitchPositionWith(PrintableItemViewModel item)
        {
            base.SwitchPositionWith(item);

            UpdateMoveCanExecute();
            item.UpdateMoveCanExecute();
        }

        /// <summary>
        /// Every sibling at or after the new position refreshes its move flags. This reads Parent
        /// without a null check; the move commands call it only when a parent exists.
        /// </summary>
        public override void UpdatePosition(int position)
        {
            base.UpdatePosition(position);

            // Updates the position changed on the children items.
            Parent.Children
                .Where(c => c.PositionIndex >= position)
                .ForEach(c => c.UpdateMoveCanExecute());
        }

        #endregion

        /// <summary>
        /// Disabling also unchecks a checked node, and the new enabled value is passed to every
        /// child in the view, so a whole subtree follows its ancestor.
        /// </summary>
        protected override void SetIsEnabled(bool value)
        {
            base.SetIsEnabled(value);

            if (!_isEnabled && _isChecked == true) SetChecked(false);
            ChildrenView.OfType<PrintableItemViewModel>().ForEach(c => c.SetIsEnabled(_isEnabled));
        }

        #region Internal logic

        /// <summary>
        /// A disabled node asked to be checked gets false instead. For example, checking a parent
        /// with three children checks each one; if one child is disabled and already false, two are
        /// true and one false, so ComputeCheckedState gives null.
        /// </summary>
        private void SetChecked(bool? value)
        {
            // Does nothing if the value hasn't changed.
            if (_isChecked == value) return;

            if (value == true && !IsEnabled) value = false;

            // Runs to check/uncheck children if objects as needed.
            if (value != null)
            {
                try
                {
                    _cascading = true;
                    ChildrenView.OfType<PrintableItemViewModel>().ForEach(c => c.SetChecked(value));
                }
                finally
                {
                    _cascading = false;
                }
            }

            // Computes the value for the current object.
            _isChecked = ChildrenView.OfType<PrintableItemViewModel>().Any() ? ComputeCheckedState() : value;

            // Keeps the model in step with the node so saved settings match what is shown.
            PrintableItemModel.IsChecked = _isChecked;

            // Propagates upward; each ancestor recomputes unless it is itself mid-cascade.
            if (Parent != null) Parent.UpdateCheckedState();

            NotifyPropertyChanged("IsChecked");
        }

        /// <summary>
        /// Skipped during a cascade or a load so the node recomputes only after all of its children
        /// have changed.
        /// </summary>
        private void UpdateCheckedState()
        {
            if (_cascading || _loadingChildItems) return;

            SetChecked(ComputeCheckedState());
        }

        /// <summary>
        /// All children false gives false, all true gives true, and anything else gives null. A
        /// child that is itself null blocks both tests. With no children, 0 equals 0 in the first
        /// test, so the result is false.
        /// </summary>
        private bool? ComputeCheckedState()
        {
            var checkedCount = ChildrenView.OfType<PrintableItemViewModel>().Count(c => c.IsChecked == true);

            bool? isChecked = null;
            if (ChildrenView.OfType<PrintableItemViewModel>().Count(c => c.IsChecked == false) == ChildrenView.OfType<PrintableItemViewModel>().Count())
                isChecked = false;
            else if (checkedCount == ChildrenView.OfType<PrintableItemViewModel>().Count())
                isChecked = true;
            return isChecked;
        }

        /// <summary>
        /// Lets a caller that changed this node's state directly have the parent recompute without
        /// going through SetChecked.
        /// </summary>
        public void RefreshParentCheckState()
        {
            if (Parent != null) Parent.UpdateCheckedState();
        }

        #endregion

        #region IMoveItemCommands' Executes & CanExecutes

        /// <summary>
        /// Swaps with the previous visible sibling, which the parent finds from this node's
        /// PositionIndex.
        /// </summary>
        private void MoveUpExecute(string param)
        {
            if (Parent == null) return;

            SwitchPositionWith(Parent.GetPreviousItemInView(PositionIndex));
        }

        private void MoveDownExecute(string param)
        {
            if (Parent == null) return;
            SwitchPositionWith(Parent.GetNextItemInView(PositionIndex));
        }

        /// <summary>
        /// Moves to the first visible sibling's index and lets UpdatePosition shift the rest.
        /// </summary>
        private void MoveTopExecute(string param)
        {
            if (Parent == null) return;
            UpdatePosition(Parent.GetFirstItemInView().PositionIndex);
        }

        private void MoveBottomExecute(string param)
        {
            if (Parent == null) return;
            // Targets one past the last visible sibling, e.g. a last index of 5 gives 6.
            UpdatePosition(Parent.GetLastItemInView().PositionIndex + 1);
        }

        /// <summary>
        /// Up is allowed unless this node holds the smallest PositionIndex among its parent's
        /// children, and down unless it holds the largest. A node without a parent can move neither
        /// way. CanExecuteChanged is raised only while the node is selected.
        /// </summary>
        private void UpdateMoveCanExecute()
        {
            if (Parent != null)
            {
                _moveDownCanExecute = PositionIndex < Parent.Children.Max(child => child.PositionIndex);
                _moveUpCanExecute = PositionIndex > Parent.Children.Min(child => child.PositionIndex);
            }
            else
            {
                _moveDownCanExecute = false;
                _moveUpCanExecute = false;
            }

            if (IsSelected)
            {
                MoveDownCommand.RaiseCanExecuteChanged();
                MoveUpCommand.RaiseCanExecuteChanged();
                MoveTopCommand.RaiseCanExecuteChanged();
                MoveBottomCommand.RaiseCanExecuteChanged();
            }
        }

        #endregion

        #region Publish / Load settings
        /// <summary>
        /// Binds this node and then each child, depth first, to saved settings matched by name. The
        /// callback runs once per node before binding and can cancel. A cancel or a null child
        /// model stops the load and returns false, leaving the nodes already visited bound.
        /// </summary>
        public bool LoadPrintableItemModel(PrintableItemModel printableItemModel, System.Action<System.ComponentModel.CancelEventArgs> onChildrenLoadedCallback)
        {
            if (printableItemModel == null || onChildrenLoadedCallback == null) return false;

            _loadingChildItems = true;
            try
            {
                var cancelArgs = new System.ComponentModel.CancelEventArgs(false);
                onChildrenLoadedCallback(cancelArgs);
                if (cancelArgs.Cancel) return false;

                PrintableItemModel = printableItemModel;

                // The order is read before ClearModel so preferences can restore it later.
                _defaultIndex = printableItemModel.Order;
                ClearModel(printableItemModel);

                // Creates models for any children that lack one before sorting, so the loop below
                // finds a model for every child by name.
                CreateItemSettings();

                CreateSuccessivePrintOrderSequence();

                foreach (var child in Children)
                {
                    var childItemModel = printableItemModel.GetChild(child.Name);

                    if (!child.LoadPrintableItemModel(childItemModel, onChildrenLoadedCallback)) return false;
                }
                // Parents derive their state from the just-loaded children. A leaf keeps its
                // current state unless the model holds a value.
                if (Children.Count > 0)
                {
                    _isChecked = ComputeCheckedState();
                }
                else if (PrintableItemModel.IsChecked != null)
                {
                    // Checkbox state is managed externally from i.e. the preference badges.
                    _isChecked = PrintableItemModel.IsChecked;
                }
                // Writes the final state back so the model and the node agree.
                PrintableItemModel.IsChecked = IsChecked;
            }
            finally
            {
                _loadingChildItems = false;
            }

            return true;
        }

        /// <summary>
        /// Overlays a packet's order and selection onto the models already bound by
        /// LoadPrintableItemModel. Children with saved settings are left alone unless
        /// includeNodesWithSavedChanges is true. Child entries are matched by print packet name,
        /// and a packet-level check value overrides the children.
        /// </summary>
        public void LoadPrintPacketsSettings(PrintableItemModel packetPrintableItemModel, bool includeNodesWithSavedChanges)
        {
            if (packetPrintableItemModel == null) // There are no settings saved in the packet for this node.
            {
                // A leaf with no packet entry falls back to the resolver's selection.
                if ((!PrintableItemModel.HasSavedSettings || includeNodesWithSavedChanges) &&
                    !Children.Any() && _selectionResolver != null) // Make sure any selection is based on the initial export settings
                    _isChecked = _selectionResolver.ResolveSelection(Item);
                return;
            }

            // This pass writes only child models; the node states are set during the recursion
            // below.
            Children.Where(c => !c.PrintableItemModel.HasSavedSettings || includeNodesWithSavedChanges).ForEach(child =>
            {
                var childModel = packetPrintableItemModel.GetChild(child.Item.GetPrintPacketName());
                if (childModel != null)
                {
                    child.PrintableItemModel.Order = childModel.Order; // Updating ItemModel, not the property, to avoid the "HasSavedSettings" flag.
                    if (childModel.IsChecked != null || _selectionResolver == null)
                    {
                        // Checkbox state is managed externally from i.e. the preference badges.
                        child.PrintableItemModel.IsChecked = childModel.IsChecked;
                    }
                    else if (_selectionResolver != null)
                    {
                        // Make sure any selection is based on the initial export settings
                        child.PrintableItemModel.IsChecked = child._selectionResolver.ResolveSelection(child.Item);
                    }
                }
            });

            // Renumbers the children from 1 after the packet orders are applied, then refreshes
            // the view so it shows the new order.
            CreateSuccessivePrintOrderSequence();
            ChildrenView.Refresh();

            foreach (var child in Children)
            {
                child.UpdateMoveCanExecute();
                var childItemModel = packetPrintableItemModel.GetChild(child.Item.GetPrintPacketName());

                //Needs to be called after the CreateSuccessivePrintOrderSequence, since the Order Number is used to load the checked state of the node
                child.LoadPrintPacketsSettings(childItemModel, includeNodesWithSavedChanges);

                // A packet-level value goes through the IsChecked setter, so it cascades down
                // through that child's subtree.
                if ((!child.PrintableItemModel.HasSavedSettings || includeNodesWithSavedChanges) && packetPrintableItemModel.IsChecked != null)
                {
                    child.IsChecked = packetPrintableItemModel.IsChecked;
                }
            }

            // Three cases for this node: mixed from the children when the packet gives no value,
            // the packet value for a leaf, or otherwise the packet value and, failing that, the
            // resolver.
            if ((!PrintableItemModel.HasSavedSettings || includeNodesWithSavedChanges) &&
                packetPrintableItemModel.IsChecked == null && Children.Count > 0)
            {
                _isChecked = ComputeCheckedState();
            }
            else if ((!PrintableItemModel.HasSavedSettings || includeNodesWithSavedChanges) &&
                     packetPrintableItemModel.IsChecked != null && Children.Count == 0)
            {
                _isChecked = packetPrintableItemModel.IsChecked;
            }
            else if ((!PrintableItemModel.HasSavedSettings || includeNodesWithSavedChanges) && _selectionResolver != null)
            {
                // Make sure any selection is based on the initial export settings
                _isChecked = packetPrintableItemModel.IsChecked ?? _selectionResolver.ResolveSelection(Item);
            }

            // Since the _isChecked field is set directly instead of going through the IsChecked property,
            // The ItemModel must be manually set to the correct IsChecked value
            PrintableItemModel.IsChecked = IsChecked;
        }

        // Sets the selection and order preferences
        public void LoadPrintPreferencesSettings(bool includeNodesWithSavedChanges)
        {
            // Make sure any selection is based on the preferences
            if ((!PrintableItemModel.HasSavedSettings || includeNodesWithSavedChanges) && _selectionResolver != null)
                PrintableItemModel.IsChecked = _selectionResolver.ResolveSelection(Item);

            // Children are reset before this node, so the SetChecked call below sees their
            // preference states.
            Children.ForEach(child => child.LoadPrintPreferencesSettings(includeNodesWithSavedChanges));
            ChildrenView.Refresh();

            PositionIndex = _defaultIndex; // Called after the children's LoadPrintPreferencesSettings to avoid a reorder issue after a save
            // A definite value is pushed down to every child, overriding their own preferences; a
            // null value leaves them and recomputes from them. Nothing happens if the state
            // already matches.
            SetChecked(PrintableItemModel.IsChecked);

            PrintableItemModel.IsChecked = IsChecked;
        }

        /// <summary>
        /// New models start with the node's current check state.
        /// </summary>
        protected override PrintableItemModel CreatePrintableItemModel()
        {
            var printableItemModel = base.CreatePrintableItemModel();
            printableItemModel.IsChecked = IsChecked;
            return printableItemModel;
        }

        /// <summary>
        /// Sorts with CompareItemModels and renumbers from 1, e.g. orders 4, 4, 9 become 1, 2, 3,
        /// with the tie broken by name.
        /// </summary>
        private void CreateSuccessivePrintOrderSequence()
        {
            // Create successive item order sequence
            PrintableItemModel.Children.Sort(CompareItemModels);
            for (var i = 0; i < PrintableItemModel.Children.Count; i++) PrintableItemModel.Children[i].Order = i + 1;
        }

        /// <summary>
        /// A child with no model of its name gets a new one marked unsaved. If an earlier sibling's
        /// saved model has the same text before its colon as the child's FormName, the new model
        /// takes that order and counts as saved.
        /// </summary>
        private void CreateItemSettings()
        {
            var printableItemModelList = new List<PrintableItemModel>();

            // Creates new settings if the settings don't exist for 1st level children
            foreach (var child in Children)
            {
                var itemModel = PrintableItemModel.GetChild(child.Name);
                if (itemModel == null)
                {
                    itemModel = child.CreatePrintableItemModel();
                    itemModel.HasSavedSettings = false;

                    //Check For Old Item Models With this Form
                    var orderingItem = printableItemModelList.FirstOrDefault(s => s.Name.Split(':')[0].Trim() == child.FormName);

                    if (orderingItem != null)
                    {
                        itemModel.Order = orderingItem.Order;
                        itemModel.HasSavedSettings = true;
                        printableItemModelList.Add(itemModel);
                    }

                    PrintableItemModel.AddChild(itemModel);
                }
                else
                {
                    itemModel.HasSavedSettings = true;
                    printableItemModelList.Add(itemModel);
                }
            }
        }

        /// <summary>
        /// With equal saved flags, models compare by Order and then by ordinal Name. Otherwise the
        /// saved model sorts first.
        /// </summary>
        private int CompareItemModels(PrintableItemModel first, PrintableItemModel second)
        {
            if (first.HasSavedSettings == second.HasSavedSettings) // need for old versions of the app (bug where not all nodes are save if one is saved).
                return first.Order == second.Order
                    ? string.CompareOrdinal(first.Name, second.Name)
                    : first.Order - second.Order;

            //Move old nodes to the top of the list
            return first.HasSavedSettings ? -1 : 1;
        }
        #endregion
    }
}
