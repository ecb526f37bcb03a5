using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;

namespace Sollavo.Core.Diagnostics
{
  /// <summary>
  /// Provide utilities for viewing elapsed time and memory usage.
  /// </summary>
  [SuppressMessage("Sonar Code Smell - replace static class with Singleton", "S2440")]
  public static class Measure
  {
    static readonly ILog Log;

    /// <summary>
    /// The targets are built in the static constructor, so they exist before any Time overload can
    /// report to them.
    /// </summary>
    static Measure()
    {
      Log = LogFactory.GetCurrentClassLogger();
      // Both built-in targets use the format "ctx Elapsed: N ms", for example "Save Elapsed: 15
      // ms".
      ConsoleTarget = new MeasureReportTarget("Console", (ctx, sw) => Console.WriteLine("{0} Elapsed: {1} ms".FormatWith(ctx, sw.ElapsedMilliseconds)));
      TraceTarget = new MeasureReportTarget("Trace", (ctx, sw) => Trace.TraceInformation("{0} Elapsed: {1} ms".FormatWith(ctx, sw.ElapsedMilliseconds)));
    }

    public static readonly MeasureReportTarget ConsoleTarget;
    public static readonly MeasureReportTarget TraceTarget;

    /// <summary>
    /// Measure and report elapsed time for a given action.
    /// </summary>
    /// <param name="actionToMeasure">Action to measure.</param>
    /// <param name="context">Some arbitrary information about the events. It is recommended that this not vary from event to event for best logging results.</param>
    public static void Time(Action actionToMeasure, string context)
    {
      // Reports to the console target, not to a logger.
      Time(actionToMeasure, sw => ConsoleTarget.Report(context, sw));
    }

    /// <summary>
    /// Calculate the amount of time between the return <see cref="IDisposable"/> and when <see cref="IDisposable.Dispose"/> is called for that same object.
    /// </summary>
    /// <param name="context">Context to associate in output.</param>
    public static IDisposable Time(string context)
    {
      // Nothing is reported until the caller disposes the returned object.
      return TimeAndReport(ConsoleTarget, context);
    }


    public static IDisposable TimeAndReport(MeasureReportTarget target, string context)
    {
      // A null target is only dereferenced at Dispose, so it throws there and not here.
      return new MeasureReporterForTime(sw => target.Report(context, sw));
    }

    public static T TimeAndReport<T>(MeasureReportTarget target, string context, Func<T> action)
    {
      // The using block disposes before the value leaves, so the reported time covers only the
      // action. A report is written even when the action throws.
      using (TimeAndReport(target, context))
      {
        return action();
      }
    }

    public static void TimeAndReport(MeasureReportTarget target, string context, Action action)
    {
      using (TimeAndReport(target, context))
      {
        action();
      }
    }

    public static IDisposable TimeAndReport(ILog logger, string context)
    {
      // Writes to Measure's own logger at Trace and uses the given logger only for its Name, for
      // example "Source:Orders; Context:Save; Elapsed:15 ms".
      return new MeasureReporterForTime(sw => Log.Trace("Source:{0}; Context:{1}; Elapsed:{2} ms", logger.Name, context, sw.ElapsedMilliseconds));
    }

    public static T TimeAndReport<T>(ILog logger, string context, Func<T> action)
    {
      using (TimeAndReport(logger, context))
      {
        return action();
      }
    }

    public static void TimeAndReport(ILog logger, string context, Action action)
    {
      using (TimeAndReport(logger, context))
      {
        action();
      }
    }

    /// <summary>
    /// Measure and report elapsed time for a given action.
    /// </summary>
    /// <param name="actionToMeasure">Action to measure.</param>
    /// <param name="reportResults">Action to perform with the result of the Stopwatch</param>
    /// <param name="loopCount">Number of times to execute</param>
    public static void Time(Action actionToMeasure, Action<Stopwatch> reportResults, int loopCount = 1)
    {
      using (Time(reportResults))
      {
        // The report holds the total for all iterations, not a per-iteration time. A loopCount of
        // 0 or less runs nothing but still reports roughly 0 ms.
        for (var i = 0; i < loopCount; i++)
          actionToMeasure();
      }
    }

    public static IDisposable Time(Action<Stopwatch> reportResults)
    {
      // A null reportResults is accepted. The watch still stops and nothing is reported.
      return new MeasureReporterForTime(reportResults);
    }

    /// <summary>
    /// Measure and report elapsed time for a given action in a loop
    /// </summary>
    /// <param name="loopCount">Number of times to execute</param>
    /// <param name="actionToMeasure">Action to measure.</param>
    /// <param name="reportResults">Action to perform with the result of the Stopwatch</param>
    [Obsolete("Use the Time(Action, Action<Stopwatch>, int) method and pass the loopCount")]
    public static void TimeLoop(int loopCount, Action actionToMeasure, Action<Stopwatch> reportResults)
    {
      // Note the different parameter order: loopCount comes first here and last in Time.
      Time(actionToMeasure, reportResults, loopCount);
    }

    /// <summary>
    /// Will measure and write memory usage to Console.
    /// </summary>
    /// <param name="actionToMeasure">Action to measure memory used to perform.</param>
    /// <param name="context">Some arbitrary information about the events. It is recommended that this not vary from event to event for best logging results.</param>
    public static void Memory(Action actionToMeasure, string context)
    {
      Memory(actionToMeasure, memory => Console.WriteLine(context + ": {0} bytes", memory));
    }

    /// <summary>
    /// Will measure and perform action on the memory usage result.
    /// </summary>
    /// <param name="actionToMeasure">Action to measure memory used to perform.</param>
    /// <param name="reportResults">Action to perform with the result showing the number of bytes measured.</param>
    public static void Memory(Action actionToMeasure, Action<long> reportResults)
    {
      //Clean up memory sandbox before processing to ensure an accurate count of memory consumption.
      GC.Collect(2, GCCollectionMode.Forced);
      // The baseline waits for a full collection, but the second reading does not, so garbage left
      // by the action counts toward the total. For example, a baseline of 1,000,000 and a later
      // reading of 1,250,000 report 250,000 bytes. A collection during the action can make the
      // result negative.
      long memory = GC.GetTotalMemory(true);

      actionToMeasure.Invoke();

      memory = GC.GetTotalMemory(false) - memory;

      reportResults.Invoke(memory);
    }
  }
}
