/*
 * Declares a scratch area of cells created from formulas, optionally named, with a next free
 * position, deletion by name or cell, renaming, and observables that report added and removed
 * cells.
 */
using System;
using System.Collections.Generic;
using Sollavo.Core.Matrix;

namespace Sollavo.Runtime.Structure.Forms.ScratchPad
{
    public interface IScratchPad
    {
        ICell Add(string formula);
        ICell Add(string name, string formula);        
        void Init();
        void Delete(string name);
        void Delete(ICell cell);
        void Rename(string original, string current);
        IEnumerable<string> GetNames();
        void NameCell(ICell cell, string name);

        MatrixPos NextCell { get; }
        IEnumerable<ICell> Cells { get; }
        IObservable<ICell> CellAdded { get; }
        IObservable<ICell> CellRemoved { get; }

        void UpdatePersistedFormula(string name, string formula);
    }
}
