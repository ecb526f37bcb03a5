/*
 * Buffers calc loop records in memory and writes them to a binary file, and also reads such files
 * back for querying, text export or streaming. Each record gets the current recalc number, the
 * active scope id, a running sequence number and the stopwatch time; scopes nest through a stack
 * so records land in the innermost open scope. StartCalcLoop opens a root scope and restarts the
 * timer, EndCalcLoop closes it and flushes, and StartScope also flushes once the buffer grows past
 * 500000 records. The query methods work on whatever the buffer holds, which after ReadFromFile is
 * the whole file.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using JetBrains.Annotations;
using Sollavo.Core;
using Sollavo.Core.IO;
using Sollavo.Runtime.Calculation;
using Sollavo.Runtime.UniformIds;

namespace Sollavo.Runtime.Diagnostics
{
    /// <summary>
    /// Implements an in memory logfile that records calcloop events
    /// </summary>
    public sealed class RuntimeLogFile
    {
        /// <summary>
        /// Records not yet written; cleared by StartCalcLoop and by each flush.
        /// </summary>
        readonly List<RuntimeLogRecordBase> _buffer = new List<RuntimeLogRecordBase>();
        /// <summary>
        /// Open scope ids, innermost on top; EndScope pops and falls back to the one below.
        /// </summary>
        readonly Stack<int> _scopes = new Stack<int>();
        readonly Stopwatch _timer = new Stopwatch();
        /// <summary>
        /// Id of the innermost open scope; 0 before any scope is opened.
        /// </summary>
        int _activeScope;
        string _fileName;
        int _recalcInstance;
        /// <summary>
        /// Last scope id handed out; it only grows, so scope ids stay unique across all loops of
        /// this instance.
        /// </summary>
        int _scopeSequence;

        /// <summary>
        /// Record counter that is never reset, so sequence numbers order records even across loops;
        /// GetRecordsForScope relies on this.
        /// </summary>
        long _sequence;


        private int ActiveScopeId
        {
            // Clamps to 0, so records written outside any scope get scope id 0.
            get { return (_activeScope > 0) ? _activeScope : 0; }
        }


        /// <summary>
        /// Starts a new calcloop
        /// </summary>
        public void StartCalcLoop(string fileName, int nodeListCount, bool forceFullRecalc, string formsetUniformId)
        {
            // Each loop gets a new recalc id, starting at 1.
            _recalcInstance++;
            // Set before StartScope, which may flush to this file when the buffer is large.
            _fileName = fileName;

            StartScope("DoRecalculate");

            //discard everything
            _buffer.Clear();
            // Restart resets the elapsed time to zero, so TimeInMilliseconds is measured from the
            // start of this loop.
            _timer.Restart();

            _buffer.Add(new CalcLoopStart(_recalcInstance, ActiveScopeId, _sequence++, _timer.ElapsedMilliseconds, nodeListCount, forceFullRecalc, formsetUniformId));
        }


        /// <summary>
        /// Flushes the log to file
        /// </summary>
        private void FlushLog()
        {
            var info = new FileInfo(_fileName);

            // Appends when the file exists and otherwise creates it, and CreateNew throws if the
            // file appears in between. The 0x2000 (8192-byte) buffer batches the many small
            // writes, and disposing the writer flushes and closes the stream.
            using (var writer = new BinaryWriter(new BufferedStream(info.Exists ? info.Open(FileMode.Append, FileAccess.Write) : info.Open(FileMode.CreateNew, FileAccess.Write), 0x2000)))
            {
                foreach (var item in _buffer)
                    item.Write(writer);
                // Clearing after writing keeps a later flush from writing the same records again.
                _buffer.Clear();
            }
        }


        internal void EndCalcLoop(int nodeCount, int numL3Iterations, int totL2Iterations, int totL1Iterations, int totCellsUpdated)
        {
            // The summary is added while the root scope is still active, so it carries that
            // scope's id.
            _buffer.Add(new CalcLoopSummary(_recalcInstance, ActiveScopeId, _sequence++, _timer.ElapsedMilliseconds, nodeCount, numL3Iterations, totL2Iterations, totL1Iterations, totCellsUpdated));

            //close the scope inside the logfile
            EndScope();

            _timer.Stop();

            // Writes all buffered records, including the summary and the scope-end record just
            // added.
            FlushLog();
        }


        /// <summary>
        /// Gets all records of the specified type
        /// </summary>
        public IEnumerable<T> GetRecordsOfType<T>() where T : RuntimeLogRecordBase
        {
            return _buffer.OfType<T>();
        }


        /// <summary>
        /// Gets all records of the specified type for the recalc
        /// </summary>
        public IEnumerable<T> GetRecordsOfType<T>(int recalcId, int scopeId) where T : RuntimeLogRecordBase
        {
            // Filters first and casts after, so records of other types in the scope are dropped.
            return _buffer.Where(r => r.RecalcId == recalcId && r.ScopeId == scopeId).OfType<T>();
        }


        /// <summary>
        /// Gets all records of the specified type for the recalc
        /// </summary>
        public IEnumerable<RuntimeLogRecordBase> GetRecordsForRecalc(int recalcId)
        {
            return _buffer.Where(r => r.RecalcId == recalcId);
        }


        /// <summary>
        /// Gets all records of the specified type for the scope
        /// </summary>
        public IEnumerable<RuntimeLogRecordBase> GetRecordsForScope(int scopeId, bool includeChildScopes)
        {
            var scope = _buffer.Where(r => r.ScopeId == scopeId);
            if (!includeChildScopes) return scope;
            var first = scope.FirstOrDefault();
            var last = scope.LastOrDefault();
            if (first == null || last == null) return Enumerable.Empty<RuntimeLogRecordBase>();
            // With child scopes, this takes every record whose sequence lies between the scope's
            // first and last record, because nested scopes open and close inside that range.
            // Example: scope 2 with records at sequence 10 and 25 also returns child scope 3's
            // records at 11 to 24.
            var firstSequence = first.Sequence;
            var lastSequence = last.Sequence;
            return _buffer.Where(r => r.Sequence >= firstSequence && r.Sequence <= lastSequence);
        }


        /// <summary>
        /// Gets the duration of a scope in milliseconds
        /// </summary>
        public long GetDurationOfScope(int scopeId)
        {
            var scope = GetRecordsForScope(scopeId, false);
            if (!scope.Any())
                return 0;

            var first = scope.FirstOrDefault();
            var last = scope.LastOrDefault();
            if (first == null || last == null)
                return 0;
            // Only the scope's own records count, so with a single record first and last coincide
            // and the result is 0. Example: a start at 40 ms and an end at 65 ms give 25.
            return last.TimeInMilliseconds - first.TimeInMilliseconds;
        }


        /// <summary>
        /// All durations of all scopes in milliseconds
        /// </summary>
        public IEnumerable<Tuple<int, long>> GetDurationOfScopes()
        {
            // Groups records by scope id in buffer order, so the first and last entries of each
            // list are the earliest and latest records of that scope.
            var scopeRecords = new Dictionary<int, List<RuntimeLogRecordBase>>();

            foreach (var record in _buffer)
                scopeRecords.GetOrAdd(record.ScopeId).Add(record);

            // Runs lazily: nothing is computed until the result is enumerated, and changes made to
            // _buffer before then are seen.
            foreach (var kvp in scopeRecords)
            {
                var scopeId = kvp.Key;
                var records = kvp.Value;

                var first = records.FirstOrDefault();
                var last = records.LastOrDefault();
                if (first == null || last == null)
                {
                    yield return Tuple.Create(scopeId, 0L);
                    continue;
                }
                yield return Tuple.Create(scopeId, last.TimeInMilliseconds - first.TimeInMilliseconds);
            }
        }


        /// <summary>
        /// Starts a new scope
        /// </summary>
        public void StartScope(string scopeName)
        {
            // Flushes once the buffer holds more than 500000 records, which caps memory in long
            // loops; the records go to the file of the current loop.
            if (_buffer.Count > 500000)
                FlushLog();

            _scopeSequence++;
            // The new scope becomes active before its start record is added, so that record
            // carries its own id.
            _activeScope = _scopeSequence;
            _scopes.Push(_activeScope);
            _buffer.Add(new CalcLoopScopeStart(_recalcInstance, ActiveScopeId, _sequence++, _timer.ElapsedMilliseconds, scopeName));
        }


        /// <summary>
        /// Ends a scope
        /// </summary>
        public void EndScope()
        {
            // The end record is added before the pop, so it carries the id of the scope being
            // closed.
            _buffer.Add(new CalcLoopScopeEnd(_recalcInstance, ActiveScopeId, _sequence++, _timer.ElapsedMilliseconds));

            // Pop throws InvalidOperationException on an empty stack, so each EndScope needs a
            // matching StartScope or StartNodeScope.
            _scopes.Pop();
            if (_scopes.Count > 0)
                _activeScope = _scopes.Peek();
        }


        /// <summary>
        /// Adds an item to the log
        /// </summary>
        void Add(RuntimeLogRecordBase item)
        {
            _buffer.Add(item);
        }


        /// <summary>
        /// Reads a log from file
        /// </summary>
        [NotNull]
        public static RuntimeLogFile ReadFromFile(string fileName)
        {
            // A fresh instance whose timer, counters and scope stack stay unused; only its buffer
            // is filled.
            var result = new RuntimeLogFile();

            using (var reader = new BinaryReader(new FileStream(fileName, FileMode.Open, FileAccess.Read)))
            {
                Stream str = reader.BaseStream;
                // Reads one record after another until the stream is exhausted; a truncated record
                // makes the Read calls throw EndOfStreamException.
                while (str.Position != str.Length)
                {
                    // The type integer that RuntimeLogRecordBase.Write puts first selects the
                    // class, and the record's own Read then reads the rest.
                    var atype = (RuntimeLogRecordType)reader.ReadInt32();
                    RuntimeLogRecordBase temp;
                    switch (atype)
                    {
                        case RuntimeLogRecordType.LoopStart:
                            temp = new CalcLoopStart();
                            break;
                        case RuntimeLogRecordType.LoopSummary:
                            temp = new CalcLoopSummary();
                            break;
                        case RuntimeLogRecordType.ScopeStart:
                            temp = new CalcLoopScopeStart();
                            break;
                        case RuntimeLogRecordType.ScopeEnd:
                            temp = new CalcLoopScopeEnd();
                            break;
                        case RuntimeLogRecordType.NodeScopeStart:
                            temp = new CalcLoopScopeStartForNode();
                            break;
                        case RuntimeLogRecordType.Message:
                            temp = new CalcLoopMessage();
                            break;
                        default:
                            // Any other type value, such as one from a damaged file, stops the
                            // read with an exception.
                            throw new ArgumentOutOfRangeException();
                    }
                    temp.Read(reader);
                    result.Add(temp);
                }
            }

            return result;
        }


        /// <summary>
        /// Dumps a logfile
        /// </summary>
        public static void ExportToFile(string fileName, string exportFileName)
        {
            // Uses the same record loop as ReadFromFile, but turns each record into one text line
            // from its ToString instead of keeping it; an existing export file is overwritten.
            using (BinaryReader reader = new BinaryReader(new FileStream(fileName, FileMode.Open, FileAccess.Read)))
            using (StreamWriter writer = new StreamWriter(new FileStream(exportFileName, FileMode.Create)))
            {
                Stream str = reader.BaseStream;
                while (str.Position != str.Length)
                {
                    var atype = (RuntimeLogRecordType)reader.ReadInt32();
                    RuntimeLogRecordBase temp;
                    switch (atype)
                    {
                        case RuntimeLogRecordType.LoopStart:
                            temp = new CalcLoopStart();
                            break;
                        case RuntimeLogRecordType.LoopSummary:
                            temp = new CalcLoopSummary();
                            break;
                        case RuntimeLogRecordType.ScopeStart:
                            temp = new CalcLoopScopeStart();
                            break;
                        case RuntimeLogRecordType.ScopeEnd:
                            temp = new CalcLoopScopeEnd();
                            break;
                        case RuntimeLogRecordType.NodeScopeStart:
                            temp = new CalcLoopScopeStartForNode();
                            break;
                        case RuntimeLogRecordType.Message:
                            temp = new CalcLoopMessage();
                            break;
                        default:
                            throw new ArgumentOutOfRangeException();
                    }
                    temp.Read(reader);
                    writer.WriteLine(temp.ToString());
                }
            }
        }


        /// <summary>
        /// Passes all records of a logfile to a processor
        /// </summary>
        public static void ProcessFile(string fileName, IRecordProcessor processor)
        {
            // Streams records to the processor one at a time, so a large file need not fit in
            // memory.
            using (BinaryReader reader = new BinaryReader(new FileStream(fileName, FileMode.Open, FileAccess.Read)))
            {
                Stream str = reader.BaseStream;
                while (str.Position != str.Length)
                {
                    var atype = (RuntimeLogRecordType)reader.ReadInt32();
                    RuntimeLogRecordBase temp;
                    switch (atype)
                    {
                        case RuntimeLogRecordType.LoopStart:
                            temp = new CalcLoopStart();
                            break;
                        case RuntimeLogRecordType.LoopSummary:
                            temp = new CalcLoopSummary();
                            break;
                        case RuntimeLogRecordType.ScopeStart:
                            temp = new CalcLoopScopeStart();
                            break;
                        case RuntimeLogRecordType.ScopeEnd:
                            temp = new CalcLoopScopeEnd();
                            break;
                        case RuntimeLogRecordType.NodeScopeStart:
                            temp = new CalcLoopScopeStartForNode();
                            break;
                        case RuntimeLogRecordType.Message:
                            temp = new CalcLoopMessage();
                            break;
                        default:
                            throw new ArgumentOutOfRangeException();
                    }
                    temp.Read(reader);
                    processor.Process(temp);
                }
            }
        }


        /// <summary>
        /// Starts a new node scope
        /// </summary>
        public void StartNodeScope([NotNull] CalculationNode node)
        {
            // Opens a scope the same way StartScope does and makes it active before the record is
            // added.
            _scopeSequence++;
            _activeScope = _scopeSequence;
            _scopes.Push(_activeScope);

            var canCalc = node.CalcElement;
            var nodeType = (canCalc != null) ? canCalc.GetType().Name : "<nocalcelement>";
            var uniformId = GetNodeId(canCalc);
            // Keeps only the text after the first "/", so "a/b/c" becomes "b/c"; ids with no "/"
            // and "<noid>" stay as they are.
            if (!string.IsNullOrEmpty(uniformId) && uniformId.IndexOf("/", StringComparison.Ordinal) != -1)
                uniformId = uniformId.Substring(uniformId.IndexOf("/", StringComparison.Ordinal) + 1);

            _buffer.Add(new CalcLoopScopeStartForNode(_recalcInstance, ActiveScopeId, _sequence++, _timer.ElapsedMilliseconds, node.Id, uniformId, nodeType));
        }


        [CanBeNull]
        static string GetNodeId([CanBeNull] ICalculationElement node)
        {
            // Returns the "<noid>" placeholder when the element is null, is a
            // DummyCalculationElement, or has no function context or uniform id.
            var result = "<noid>";
            if (node == null) return result;
            if (node.GetType() == typeof(Structure.Forms.Active.Standard.DummyCalculationElement)) return result; // Ignore this type
            var uniformIdNode = node.FunctionContext;
            if (uniformIdNode == null) return result;
            var uniformId = uniformIdNode.UniformId;
            if (uniformId == null) return result;
            result = uniformId.ToCanonicalString();
            return result;
        }


        /// <summary>
        /// Records a message
        /// </summary>
        public void RecordMessage(int nodeId, string message)
        {
            // Adds a message record to the active scope; it is not written to the file until
            // EndCalcLoop or a flush during a later StartScope.
            _buffer.Add(new CalcLoopMessage(_recalcInstance, ActiveScopeId, _sequence++, _timer.ElapsedMilliseconds, nodeId, message));
        }
    }
}
