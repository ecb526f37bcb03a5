/*
 * Keeps entered commands in order, with a cursor for stepping back and forward through them. Add
 * appends a command and selects the newest entry; Prior and Next move the cursor by one; Reset
 * parks it at -1, where ActiveCommand is empty.
 */
using System.Collections.Generic;

namespace Sollavo.Runtime.Controls.Diagnostics
{
    public class CommandHistory : ICommandHistory
    {
        readonly IList<string> _commands = new List<string>();
        /// <summary>
        /// -1 means nothing is selected, and every other value is a valid index into _commands, so
        /// Prior and Next do nothing after Reset or Clear until the next Add.
        /// </summary>
        int _currentCommand = -1;

        #region ICommandHistory Members

        public IEnumerable<string> Commands
        {
            get { return _commands; }
        }
        public string ActiveCommand
        {
            get
            {
                if (_currentCommand == -1)
                {
                    return string.Empty;
                }

                return _commands[_currentCommand];
            }
        }

        public void Reset()
        {
            _currentCommand = -1;
        }

        public void Clear()
        {
            Reset();
            _commands.Clear();
        }
        
        public void Add(string cmd)
        {
            _commands.Add(cmd);
            _currentCommand = _commands.Count - 1;
        }
        public void Prior()
        {
            UpdateCommandIndex(-1);
        }
        public void Next()
        {
            UpdateCommandIndex(1);
        }

        void UpdateCommandIndex(int index)
        {
            if (_currentCommand < 0)
            {
                return;
            }

            // The cursor is clamped to the list: with three commands, Next at index 2 stays at 2
            // and Prior at index 0 stays at 0.
            _currentCommand += index;

            if (_currentCommand < 0)
            {
                _currentCommand = 0;
            }

            if (_currentCommand >= _commands.Count)
            {
                _currentCommand = _commands.Count - 1;
            } 
        }
        #endregion
    }
}
