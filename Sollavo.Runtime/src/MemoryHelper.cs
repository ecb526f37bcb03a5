/*
 * Reads memory settings from the application configuration and offers a working-set threshold
 * check, a delayed full garbage collection, and a scoped way to ease collector pressure during
 * heavy work. The static constructor reads the relief mode once for the whole process. Only in
 * Pressure mode does it use reflection to look up a non-public static field in the assembly that
 * defines BitmapImage. RelieveMemoryPressure returns a disposable that undoes its change, so
 * callers should wrap the work in a using block.
 */
using System;
using System.Configuration;
using System.Linq;
using System.Reactive.Disposables;
using System.Runtime;
using System.Threading;
using Sollavo.Core.Collections;

namespace Sollavo.Runtime
{
    public class MemoryHelper : IMemoryHelper
    {
        private enum MemoryReliefMode
        {
            Off,
            Latency,
            Pressure
        }

        static readonly MemoryReliefMode _reliefMode;
        static readonly System.Reflection.FieldInfo MemPressureField;

        static MemoryHelper()
        {
            // Without the key, _reliefMode keeps its default value of Off.
            if (ConfigurationManager.AppSettings.AllKeys.Contains("MemoryReliefMode"))
            {
                Enum.TryParse(ConfigurationManager.AppSettings["MemoryReliefMode"], true, out _reliefMode); // Default is MemoryReliefMode.Off if parse fails
            }

            if (_reliefMode == MemoryReliefMode.Pressure)
            {
                var memPressureType = typeof(System.Windows.Media.Imaging.BitmapImage).Assembly.GetType("MS.Internal.MemoryPressure");

                if (memPressureType != null)
                {
                    // If the type or field is absent, MemPressureField stays null, and
                    // RelieveMemoryPressure then does nothing.
                    MemPressureField = memPressureType.GetField("_totalMemory", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static);
                }
            }
        }

        public long MemoryThreshold { get; private set; }
        public long PrintMemoryThreshold { get; private set; }

        public MemoryHelper()
        {
            // The default works out to 1.1 × 1,073,741,824 = 1,181,116,006 bytes after truncation;
            // configured values are read as int, so they cannot exceed int range.
            MemoryThreshold = ConfigurationManager.AppSettings.GetValueAsInt("MemoryThreshold", (int)(1.1 * 1024 * 1024 * 1024));
            PrintMemoryThreshold = ConfigurationManager.AppSettings.GetValueAsInt("PrintMemoryThreshold", (int)1024.MiB() + (int)512.MiB());
        }

        /// <summary>
        /// This overload leaves PrintMemoryThreshold at zero.
        /// </summary>
        public MemoryHelper(long memoryThreshold)
        {
            MemoryThreshold = memoryThreshold;
        }

        public bool OverMemoryThreshold(long workingSet64Bytes)
        {
            // The check is inclusive: a working set exactly at the threshold counts as over it.
            return (workingSet64Bytes >= MemoryThreshold);
        }

        public void RunGarbageCollection()
        {
            RunGarbageCollection(1200);
        }

        public void RunGarbageCollection(int millisecondDelay)
        {
            // The timer fires once after the delay, since period 0 means no repeat; waitTimer is
            // declared before it is assigned so the callback can dispose its own timer.
            Timer waitTimer = null; waitTimer = new Timer(o =>
            {
                // Collecting again after finalizers run also reclaims objects that were released
                // by those finalizers.
                GC.Collect();
                GC.WaitForPendingFinalizers();
                GC.Collect();

                waitTimer.Dispose();
            }, null, millisecondDelay, 0);
        }


        public static IDisposable RelieveMemoryPressure()
        {
            if (_reliefMode == MemoryReliefMode.Off ||
                (_reliefMode == MemoryReliefMode.Pressure && MemPressureField == null))
            {
                return Disposable.Empty;
            }

            if (_reliefMode == MemoryReliefMode.Pressure)
            {
                // Make sure we think there's lots of memory free
                long fakeMemPressure = -4611686018427387904L;
                var oldMemPressure = (long)MemPressureField.GetValue(null);
                MemPressureField.SetValue(null, fakeMemPressure);

                // On dispose, any change made to the field while the scope was open is carried
                // over onto the saved value, e.g. a saved 100 plus a rise of 30 during the scope
                // restores 130.
                return Disposable.Create(() =>
                {
                    long diff = (long)MemPressureField.GetValue(null) - fakeMemPressure; // Don't want to stomp on anything that happens during the render
                    MemPressureField.SetValue(null, oldMemPressure + diff);
                });
            }

            if (_reliefMode == MemoryReliefMode.Latency)
            {
                var oldLatencyMode = GCSettings.LatencyMode;
                // Each scope restores the mode it found, so nested scopes must be disposed in
                // reverse order or an outer mode can be overwritten.
                GCSettings.LatencyMode = GCLatencyMode.LowLatency;
                return Disposable.Create(() =>
                {
                    GCSettings.LatencyMode = oldLatencyMode;
                });
            }

            return Disposable.Empty;
        }
    }
}
