using System.ComponentModel;
using Sollavo.Core.Matrix;
using Sollavo.Runtime.Structure.Forms;
using Sollavo.Runtime.UniformIds;

namespace Sollavo.Runtime.Controls.Diagnostics.InspectorTools.ScratchPadTool
{
    /// <summary>
    /// A variable of a form's scratch pad as the inspector lists and edits it: the cell at a
    /// position of the scratch pad sheet, its name, formula and value text. A new variable has a
    /// position and no cell yet.
    /// </summary>
    public class ScratchPadCell : INotifyPropertyChanged
    {
        private string _name;
        private string _value;
        private string _formula;

        public ScratchPadCell(MatrixPos position)
        {
            Position = position;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public MatrixPos Position { get; private set; }

        public ICell Cell { get; set; }

        public IUniformId Id => Cell?.UniformId;

        public string Name
        {
            get { return _name; }
            set { _name = value; OnPropertyChanged(nameof(Name)); OnPropertyChanged(nameof(IsNamed)); OnPropertyChanged(nameof(DisplayId)); }
        }

        public bool IsNamed => !string.IsNullOrEmpty(_name);

        /// <summary>
        /// The name, or the position for a cell without one.
        /// </summary>
        public string DisplayId => IsNamed ? _name : Position.ToString();

        public string Value
        {
            get { return _value; }
            set { _value = value; OnPropertyChanged(nameof(Value)); }
        }

        public string Formula
        {
            get { return _formula; }
            set { _formula = value; OnPropertyChanged(nameof(Formula)); }
        }

        private void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
