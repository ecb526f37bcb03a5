/*
 * Line of text made of ordered chunk elements. GetChunk appends empty chunks until the requested
 * index exists, and TrimChunks removes from the end until at most the given count remain.
 */
using System.Collections.ObjectModel;
using Sollavo.Runtime.Structure.Forms;

namespace Sollavo.Runtime.UI.ViewModel.Sheet.Elements
{
    public class TextLineElement : RectangleElement
    {
        public TextLineElement(SheetViewModel sheet) : base(sheet)
        {
            Chunks = new ObservableCollection<TextChunkElement>();
        }

        public ObservableCollection<TextChunkElement> Chunks { get; private set; }

        public TextChunkElement GetChunk(int lineNum)
        {
            while (lineNum >= Chunks.Count)
            {
                Chunks.Add(new TextChunkElement(Sheet));
            }
            return Chunks[lineNum];
        }

        /// <summary>
        /// TrimChunks(0) empties the line.
        /// </summary>
        public void TrimChunks(int chunkNum)
        {
            while (Chunks.Count > chunkNum)
            {
                Chunks.RemoveAt(Chunks.Count - 1);
            }
        }
    }
}
