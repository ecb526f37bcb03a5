/*
 * Holds the saved-forms data paths and a default path. UpdateDataPathsHistory keeps the paths as a
 * most-recent-first list capped at four entries. Equality ignores case for both the default path
 * and the path sequence, but it is order-sensitive.
 */
using Sollavo.IntelliForms.BaseModels;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Sollavo.IntelliForms.Infrastructure.Settings
{
    public class FormsSavedFormsPathSettings : BaseModel, ICloneable
    {
        private const int DefaultMaxAllowed = 4;
        /// <summary>
        /// Both constructors set this to DefaultMaxAllowed, so it is always 4.
        /// </summary>
        private readonly int _maxAllowed;
        private string _defaultPath;
        private IEnumerable<string> _paths;

        protected bool Equals(FormsSavedFormsPathSettings other)
        {
            // SequenceEqual compares position by position, so the same paths in a different order
            // are not equal.
            return string.Equals(_defaultPath, other._defaultPath, StringComparison.OrdinalIgnoreCase) && _paths.SequenceEqual(other.Paths, StringComparer.OrdinalIgnoreCase);
        }

        public IEnumerable<string> Paths
        {
            get => _paths;
            // Raises PropertyChanged on every assignment, even when the same sequence is assigned,
            // and stores the sequence without copying it.
            set
            {
                _paths = value;
                OnPropertyChanged();
            }
        }

        public string DefaultPath
        {
            get => _defaultPath;
            set
            {
                _defaultPath = value;
                OnPropertyChanged();
            }
        }

        public FormsSavedFormsPathSettings()
        {
            Paths = new List<string>();
            _maxAllowed = DefaultMaxAllowed;
        }

        public FormsSavedFormsPathSettings(IEnumerable<string> initialPaths, string defaultPath)
        {
            // ToList copies the caller's sequence; a null initialPaths throws
            // ArgumentNullException.
            Paths = initialPaths.ToList();
            DefaultPath = defaultPath;
            _maxAllowed = DefaultMaxAllowed;
        }

        public override bool Equals(object obj)
        {
            if (obj is null)
                return false;

            if (ReferenceEquals(this, obj))
                return true;

            if (obj.GetType() != GetType())
                return false;

            return Equals((FormsSavedFormsPathSettings)obj);
        }

        public FormsSavedFormsPathSettings Clone()
        {
            // Goes through the constructor, so the clone gets its own list, though the path
            // strings themselves are shared.
            return new FormsSavedFormsPathSettings(Paths, DefaultPath);
        }

        object ICloneable.Clone() => Clone();

        public void UpdateDataPathsHistory(string selectedPath)
        {
            var paths = Paths.ToList();
            // This match is case-sensitive, unlike Equals. Example: with history ["C:\A"],
            // selecting "c:\a" adds a new entry instead of moving the existing one.
            var oldPath = paths.FirstOrDefault(i => i.Equals(selectedPath));

            if (oldPath != null)
            {
                // Moves an existing path to the front: [A,B,C] with B selected becomes [B,A,C].
                paths.RemoveAt(paths.IndexOf(oldPath));
                paths.Insert(0, oldPath);
            }
            else
            {
                // Example: [A,B,C,D] with E selected drops D and gives [E,A,B,C]. The count is
                // compared for exact equality with the cap.
                if (paths.Count == _maxAllowed)
                {
                    var pathToRemove = paths.Last();
                    paths.Remove(pathToRemove);
                }

                paths.Insert(0, selectedPath);
            }

            // Assigns a new list through the setter so that PropertyChanged fires for Paths.
            Paths = paths;
        }
    }
}
