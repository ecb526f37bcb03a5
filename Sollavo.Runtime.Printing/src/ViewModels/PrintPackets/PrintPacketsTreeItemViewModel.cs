using System;
using System.Collections.Generic;
using System.Linq;
using Sollavo.Core;
using Sollavo.Runtime.Printing.Models;

namespace Sollavo.Runtime.Printing.ViewModels.PrintPackets
{
    /// <summary>
    /// One node of a print packet's template tree: a group of forms or a form. Its order and
    /// check state live in the copy's saved PrintableItemModel tree.
    /// </summary>
    public class PrintPacketsTreeItemViewModel : BaseTreeItemViewModel<PrintPacketsTreeItemViewModel>
    {
        private bool _isUnderlined;
        private string _selectedValueWhenToPrint;
        private Action<IAction> _recordAction;

        public PrintPacketsTreeItemViewModel(IEnumerable<PrintPacketsTreeItemViewModel> children)
        {
            _isEnabled = true;
            _children = children == null ? new List<PrintPacketsTreeItemViewModel>() : children.ToList();
            _children.ForEach(child => child._parent = this);
        }

        public PrintPacketsTreeItemViewModel(string name, IEnumerable<PrintPacketsTreeItemViewModel> children = null)
            : this(children)
        {
            _name = name;
        }

        /// <summary>
        /// A form (a node without children) can be printed and moved; a group cannot.
        /// </summary>
        public bool IsPrintable => Children.Count == 0;

        public bool IsUnderlined
        {
            get { return _isUnderlined; }
            set
            {
                if (value == _isUnderlined) { return; }

                _isUnderlined = value;
                NotifyPropertyChanged(nameof(IsUnderlined));
            }
        }

        public string SelectedValueWhenToPrint
        {
            get { return _selectedValueWhenToPrint; }
            set
            {
                if (value == _selectedValueWhenToPrint) { return; }

                Record(new PrintPacketsTreeItemAction<string>(this, PrintPacketsActionType.ChangeWhenToPrint, _selectedValueWhenToPrint));
                _selectedValueWhenToPrint = value;
                NotifyPropertyChanged(nameof(SelectedValueWhenToPrint));
            }
        }

        public IEnumerable<PrintPacketsTreeItemViewModel> Descendants()
        {
            return Children.SelectMany(child => new[] { child }.Concat(child.Descendants()));
        }

        /// <summary>
        /// Sets where this node and every node below it report their changes.
        /// </summary>
        internal void SetActionRecorder(Action<IAction> recordAction)
        {
            _recordAction = recordAction;
            Children.ForEach(child => child.SetActionRecorder(recordAction));
        }

        internal void Record(IAction action)
        {
            _recordAction?.Invoke(action);
        }

        public override void SwitchPositionWith(PrintPacketsTreeItemViewModel item)
        {
            if (item == null) { return; }

            Record(new PrintPacketsTreeItemAction<PrintPacketsTreeItemViewModel>(this, PrintPacketsActionType.SwitchItemPosition, item));
            base.SwitchPositionWith(item);
        }

        /// <summary>
        /// Binds this node and its children to the saved tree: each child takes the model of the
        /// same name, or a new one added at its current position, and the order is then renumbered
        /// from 1.
        /// </summary>
        public void LoadPrintableItemModel(PrintableItemModel printableItemModel)
        {
            if (printableItemModel == null) { return; }

            PrintableItemModel = printableItemModel;
            ClearModel(printableItemModel);

            foreach (var child in Children)
            {
                var childModel = printableItemModel.GetChild(child.Name);
                if (childModel == null)
                {
                    childModel = new PrintableItemModel(child.Name) { Order = Children.IndexOf(child) + 1, IsChecked = true };
                    printableItemModel.AddChild(childModel);
                }
                child.LoadPrintableItemModel(childModel);
            }

            printableItemModel.SortChildren();
            for (var i = 0; i < printableItemModel.Children.Count; i++)
            {
                printableItemModel.Children[i].Order = i + 1;
            }

            ChildrenView.Refresh();
        }
    }
}
