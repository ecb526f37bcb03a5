/*
 * Wraps laid-out text chunks for render targets that need no per-target processing, so each chunk
 * keeps its draw and print positions unchanged.
 */
using System.Collections.Generic;
using System.Linq;
using Sollavo.Runtime.Presentation.Layout.Text;

namespace Sollavo.Runtime.Presentation.Rendering
{
    public sealed class DefaultProcessedTextChunk : ProcessedTextChunk
    {
        public static IEnumerable<ProcessedTextChunk> Process(IEnumerable<LayedOutTextChunk> chunks)
        {
            // The Select is deferred, so a fresh wrapper is built for each chunk every time the
            // result is enumerated, copying DrawPos and PrintLocation as they are.
            return chunks.Select(x => new DefaultProcessedTextChunk
            {
                TextChunk = x,
                ProcessedDrawPos = x.DrawPos,
                ProcessedPrintPos = x.PrintLocation
            });
        }
    }
}
