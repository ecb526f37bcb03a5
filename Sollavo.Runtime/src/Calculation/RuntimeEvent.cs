/*
 * Holds one runtime event with an id, type, context and message, and times it. StartTime and
 * StopTime are wall-clock values for display and can be overwritten by FakeTimes. Duration comes
 * only from the Stopwatch timestamps taken in Start and Stop. Each of these records only its first
 * call until Reset zeroes the timestamps.
 */
using System;
using System.Diagnostics;
using System.Text;
using Sollavo.Runtime.UniformIds;

namespace Sollavo.Runtime.Calculation
{
    [DebuggerDisplay("{ToDebugString()}")]
    public class RuntimeEvent
    {
        /// <summary>
        /// Counter shared by all instances: each constructor takes the current value and increments
        /// it, so ids start at 1.
        /// </summary>
        private static uint _id = 1  ;

        public RuntimeEvent(RuntimeEventType eventType, IUniformId context, string message)
        {
            Id = _id++;
            EventType = eventType;
            Context = context;
            Message = message;
            StartTime = StopTime = DateTime.Now;
        }

        public uint Id { get; private set; }

        public RuntimeEventType EventType { get; private set; }

        public IUniformId Context { get; private set; }

        public string Message { get; private set; }

        public DateTime StartTime { get; private set; }

        public DateTime StopTime { get; private set; }

        public TimeSpan Duration
        {
            get
            {
                // Timestamp difference divided by ticks per second. For example, a difference of
                // 25,000,000 at a frequency of 10,000,000 gives 2.5 s. When both timestamps are
                // zero, as before Start and Stop, the result is zero.
                return TimeSpan.FromSeconds((_stopTicks - _startTicks) / ((double) Stopwatch.Frequency));
            }
        }

        private long _startTicks, _stopTicks;

        public void FakeTimes(DateTime start, DateTime stop)
        {
            StartTime = start;
            StopTime = stop;
        }

        public void Reset()
        {
            _startTicks = _stopTicks = 0;
            StartTime = StopTime = DateTime.MinValue;
        }


        public void Start()
        {
            if (_startTicks != 0)
                return;
            StartTime = DateTime.Now;
            _startTicks = Stopwatch.GetTimestamp();
        }

        public void Stop()
        {
            // if we have already stopped, just return
            if (_stopTicks != 0)
                return;
            _stopTicks = Stopwatch.GetTimestamp();
            StopTime = DateTime.Now; 
        }

        internal string ToDebugString()
        {
            
            var s = new StringBuilder(EventType.ToString());
            // Durations are rounded half away from zero, so 2.5 ms shows as 3 ms. Messages over 40
            // characters are cut to 40 and end in an ellipsis.
            if (Duration.Ticks > 0)
            {
                var v = Math.Round(Duration.TotalMilliseconds, 0, MidpointRounding.AwayFromZero);
                s.AppendFormat("({0} ms)", v);
            }
            
            if (Message.Length > 40)
            {
                s.AppendFormat(": {0}...", Message.Substring(0, 40));
            }
            else
            {
                s.AppendFormat(": {0}", Message);
            }

            return s.ToString();
        }
    }
}
