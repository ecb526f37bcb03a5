using System.ComponentModel;
using Sollavo.Runtime.Structure.Forms;

namespace Sollavo.Runtime.Controls.Diagnostics.InspectorTools.ScratchPadTool
{
    /// <summary>
    /// The scratch pad's add and edit dialog: a variable without a cell is added to the form's
    /// scratch pad, one with a cell gets the new formula, and a name if it had none.
    /// </summary>
    public class CellEditViewModel : INotifyPropertyChanged
    {
        private readonly IForm _form;
        private readonly ScratchPadCell _cell;
        private string _name;
        private string _formula;

        public CellEditViewModel(IForm form, ScratchPadCell cell)
        {
            _form = form;
            _cell = cell;
            _name = cell.Name;
            _formula = cell.Formula;
            Mode = cell.Cell == null ? EditMode.AddNew : EditMode.Edit;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public EditMode Mode { get; private set; }

        public string Title => Mode == EditMode.AddNew ? "Add New Variable" : "Edit Variable " + _cell.DisplayId;

        public string Position => _cell.Position.ToString();

        /// <summary>
        /// The scratch pad cannot rename a variable, so only a new or unnamed one takes a name.
        /// </summary>
        public bool CanEditName => Mode == EditMode.AddNew || !_cell.IsNamed;

        public string Name
        {
            get { return _name; }
            set { _name = value; OnPropertyChanged(nameof(Name)); }
        }

        public string Formula
        {
            get { return _formula; }
            set { _formula = value; OnPropertyChanged(nameof(Formula)); }
        }

        public void Apply()
        {
            var scratchPad = _form.ScratchPad;
            if (Mode == EditMode.AddNew)
            {
                if (string.IsNullOrEmpty(Name))
                    scratchPad.Add(Formula);
                else
                    scratchPad.Add(Name, Formula);
                return;
            }

            _cell.Cell.Formula = Formula;
            if (!_cell.IsNamed && !string.IsNullOrEmpty(Name))
                scratchPad.NameCell(_cell.Cell, Name);
        }

        private void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
