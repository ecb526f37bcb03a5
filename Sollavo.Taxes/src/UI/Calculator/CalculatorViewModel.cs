/*
 * Runs a left-to-right calculator whose state is the typed entry, a running accumulator, the
 * operator still waiting for its right operand, and a memory value. Digits arrive through
 * ProcessKey and every other button through OperationCommand, whose Execute dispatches on
 * Operation. Binary operators and Equal go through ApplyPending, which folds the entry into the
 * accumulator and writes the tape. Three flags (_startNewEntry, _operatorGiven, IsLastOperEqual)
 * decide whether the next input appends to the entry, replaces it, replaces the last operator, or
 * starts a fresh calculation, so most paths that change Display also set them.
 */
using System;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Windows.Input;
using Prism.Commands;
using Sollavo.Core.Model;

namespace Sollavo.Taxes.UI.Calculator
{
    /// <summary>
    /// The arithmetic behind CalculatorControl: Display is the entry being typed or the last
    /// result, a binary operation is applied when the next one (or Equal) is given, and each
    /// operand is written to the PaperTrail with the operator given after it. InsertResult and
    /// CaptureResult hand the value to the host's CalculatorCommands.Insert and .Capture.
    /// </summary>
    public class CalculatorViewModel : ViewModelBase
    {
        /// <summary>
        /// The entry being typed or the last result, kept in invariant-culture form so that Value
        /// can parse it back.
        /// </summary>
        private string _display = "0";
        /// <summary>
        /// The running result of the chain so far; the next operand is folded into it by the
        /// pending operator.
        /// </summary>
        private double _accumulator;
        /// <summary>
        /// The operator given last, still waiting for its right operand; None when no chain is in
        /// progress and again after Equal.
        /// </summary>
        private Operation _pendingOperation = Operation.None;
        /// <summary>
        /// True when the next digit replaces Display instead of appending to it. It is set after
        /// results, operators, memory stores and clears.
        /// </summary>
        private bool _startNewEntry = true;
        /// <summary>
        /// True right after a binary operator with no digit since, so that a second operator only
        /// replaces the first.
        /// </summary>
        private bool _operatorGiven;
        private bool _isLastOperEqual;
        private double _memory;

        public CalculatorViewModel()
        {
            PaperTrail = new ObservableCollection<CalculatorPaperTrailItem>();
            // CanExecute decides which buttons are enabled; see its switch for the cases that can
            // be off.
            OperationCommand = new DelegateCommand<Operation>(Execute, CanExecute);
        }

        public ObservableCollection<CalculatorPaperTrailItem> PaperTrail { get; private set; }

        public ICommand OperationCommand { get; private set; }

        public string Display
        {
            get { return _display; }
            private set
            {
                _display = value;
                OnPropertyChanged("Display");
            }
        }

        /// <summary>
        /// Display read back as a number with the invariant culture; text that does not parse gives
        /// 0.
        /// </summary>
        public double Value
        {
            get
            {
                double value;
                return double.TryParse(Display, NumberStyles.Float, CultureInfo.InvariantCulture, out value) ? value : 0;
            }
        }

        public double Memory
        {
            get { return _memory; }
            private set
            {
                _memory = value;
                OnPropertyChanged("Memory");
            }
        }

        /// <summary>
        /// Set by Equal; the next digit then starts a new calculation.
        /// </summary>
        public bool IsLastOperEqual
        {
            get { return _isLastOperEqual; }
            set
            {
                _isLastOperEqual = value;
                OnPropertyChanged("IsLastOperEqual");
            }
        }

        /// <summary>
        /// Adds a digit or the decimal point to the entry.
        /// </summary>
        public void ProcessKey(char key)
        {
            // After Equal a digit starts a fresh calculation: the old result and pending operator
            // are dropped, while the tape is kept (only Clear empties it).
            if (IsLastOperEqual)
            {
                _accumulator = 0;
                _pendingOperation = Operation.None;
                IsLastOperEqual = false;
            }

            // A new entry starts from "0", so the first digit after an operator or result replaces
            // the shown value instead of extending it.
            var entry = _startNewEntry ? "0" : Display;
            _startNewEntry = false;
            _operatorGiven = false;

            // A second point is ignored, so "3.5" plus '.' stays "3.5". A key that is neither a
            // digit nor '.' changes nothing, though a new entry still shows "0".
            if (key == '.')
            {
                if (!entry.Contains("."))
                    entry += ".";
            }
            else if (key >= '0' && key <= '9')
            {
                // A lone "0" is replaced: '0' then '7' gives "7", but "0." then '5' gives "0.5".
                entry = entry == "0" ? key.ToString() : entry + key;
            }

            Display = entry;
        }

        private bool CanExecute(Operation operation)
        {
            // None never runs. Insert and Capture are enabled only while the host has set the
            // matching command and it accepts the current Value.
            switch (operation)
            {
                case Operation.None:
                    return false;
                case Operation.InsertResult:
                    return CalculatorCommands.Insert != null && CalculatorCommands.Insert.CanExecute(Value);
                case Operation.CaptureResult:
                    return CalculatorCommands.Capture != null && CalculatorCommands.Capture.CanExecute(Value);
                default:
                    return true;
            }
        }

        private void Execute(Operation operation)
        {
            switch (operation)
            {
                // There is no precedence: 2 + 3 * 4 = folds 2+3 to 5 when * is given, then 5*4 on
                // Equal, for 20.
                case Operation.Add:
                case Operation.Subtract:
                case Operation.Multiply:
                case Operation.Divide:
                    ApplyPending(operation);
                    break;

                case Operation.Equal:
                    // Equal with nothing pending does nothing, so pressing it twice does not
                    // repeat the last operation.
                    if (_pendingOperation == Operation.None)
                        break;
                    ApplyPending(Operation.Equal);
                    // The result line closes the tape with no operator after it.
                    PaperTrail.Add(new CalculatorPaperTrailItem { Operand = _accumulator, Operator = string.Empty });
                    _pendingOperation = Operation.None;
                    IsLastOperEqual = true;
                    break;

                case Operation.Percent:
                    // With nothing pending, 50 % gives 0.5. With a pending operator it takes a
                    // percentage of the accumulator: 200 + 10 % shows 20, and Equal then gives
                    // 220.
                    SetEntry(_pendingOperation == Operation.None ? Value / 100 : _accumulator * Value / 100);
                    break;

                case Operation.Sqrt:
                    SetEntry(Math.Sqrt(Value));
                    break;

                case Operation.OneOver:
                    SetEntry(1 / Value);
                    break;

                case Operation.Negate:
                    SetEntry(-Value);
                    break;

                case Operation.Clear:
                    // Clear resets the chain, the flags and the tape, and leaves Memory as it is.
                    _accumulator = 0;
                    _pendingOperation = Operation.None;
                    _operatorGiven = false;
                    IsLastOperEqual = false;
                    PaperTrail.Clear();
                    Display = "0";
                    _startNewEntry = true;
                    break;

                case Operation.ClearEntry:
                    // ClearEntry drops only the entry, so the accumulator, the pending operator
                    // and the tape survive.
                    Display = "0";
                    _startNewEntry = true;
                    break;

                case Operation.Backspace:
                    // Only an entry still being typed can be shortened; a result or recalled value
                    // is left alone, and removing the last character leaves "0".
                    if (!_startNewEntry)
                        Display = Display.Length > 1 ? Display.Substring(0, Display.Length - 1) : "0";
                    break;

                case Operation.MemClear:
                    Memory = 0;
                    break;

                case Operation.MemStore:
                    // Memory operations end the entry, so the next digit starts a new number
                    // instead of extending the one just stored.
                    Memory = Value;
                    _startNewEntry = true;
                    break;

                case Operation.MemRecall:
                    SetEntry(Memory);
                    break;

                case Operation.MemAdd:
                    Memory += Value;
                    _startNewEntry = true;
                    break;

                case Operation.MemSubtract:
                    Memory -= Value;
                    _startNewEntry = true;
                    break;

                case Operation.InsertResult:
                    // CanExecute has already checked that the host command is set.
                    CalculatorCommands.Insert.Execute(Value);
                    break;

                case Operation.CaptureResult:
                    CalculatorCommands.Capture.Execute(Value);
                    break;
            }
        }

        /// <summary>
        /// Writes the entry to the tape with the operator given after it, and applies the
        /// operation that waited for it.
        /// </summary>
        private void ApplyPending(Operation next)
        {
            // Equal is excluded so that it always folds in the current entry, even right after an
            // operator.
            if (_operatorGiven && next != Operation.Equal)
            {
                // An operator given right after another one replaces it.
                _pendingOperation = next;
                PaperTrail[PaperTrail.Count - 1] = new CalculatorPaperTrailItem { Operand = PaperTrail[PaperTrail.Count - 1].Operand, Operator = Symbol(next) };
                return;
            }

            // The entry becomes the right operand, and the tape records it with the operator given
            // after it.
            var operand = Value;
            PaperTrail.Add(new CalculatorPaperTrailItem { Operand = operand, Operator = Symbol(next) });

            switch (_pendingOperation)
            {
                case Operation.Add:
                    _accumulator += operand;
                    break;
                case Operation.Subtract:
                    _accumulator -= operand;
                    break;
                case Operation.Multiply:
                    _accumulator *= operand;
                    break;
                case Operation.Divide:
                    _accumulator /= operand;
                    break;
                // Covers None and Equal: the operand simply becomes the accumulator, so + after a
                // result continues from that result.
                default:
                    _accumulator = operand;
                    break;
            }

            _pendingOperation = next;
            // After Equal the flag stays false, so a following operator takes the result as its
            // operand instead of rewriting the tape's last line.
            _operatorGiven = next != Operation.Equal;
            IsLastOperEqual = false;
            // The running total is shown after each operator, e.g. "5" after 2 + 3 *.
            Display = Format(_accumulator);
            _startNewEntry = true;
        }

        private void SetEntry(double value)
        {
            // After Equal, a value set here (e.g. 9 = then Sqrt gives 3) begins a new chain, and a
            // following digit no longer resets anything.
            if (IsLastOperEqual)
            {
                _pendingOperation = Operation.None;
                IsLastOperEqual = false;
            }
            Display = Format(value);
            // The value counts as a finished entry: a digit replaces it, and an operator uses it
            // as its operand.
            _startNewEntry = true;
            _operatorGiven = false;
        }

        private static string Format(double value)
        {
            // "R" round-trips the double, and the invariant culture always writes '.' as the
            // decimal point, so Value reads back exactly this number.
            return value.ToString("R", CultureInfo.InvariantCulture);
        }

        private static string Symbol(Operation operation)
        {
            // The tape symbol for an operator; any other operation gets an empty string.
            switch (operation)
            {
                case Operation.Add: return "+";
                case Operation.Subtract: return "-";
                case Operation.Multiply: return "*";
                case Operation.Divide: return "/";
                case Operation.Equal: return "=";
                default: return string.Empty;
            }
        }
    }
}
