/*
 * BenchmarkTimer times an action and scales that time by a reference workload timed on the same
 * machine. PerformanceBenchmark supplies the workload: seeded random-string dictionary lookups
 * plus arithmetic.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Text;

namespace Sollavo.Core.Testing
{
	public static class BenchmarkTimer
	{
		/// <summary>
		/// Measures the action, performing it exactly once per repeat.
		/// </summary>
		public static double Measure(int repeatCount, Action actionToMeasure)
		{
			Stopwatch warmupWatch = new Stopwatch();
			Stopwatch actionBenchmarkWatch = new Stopwatch();
			var wastedTime = new Action(PerformanceBenchmark.WasteTime);

			// WasteTime run to pre-jit.
			wastedTime();
			warmupWatch.Start();

			// Warm up
			wastedTime();
			warmupWatch.Stop();
			for (int i = 0; i < repeatCount; i++)
			{
				actionBenchmarkWatch.Start();
				actionToMeasure();
				actionBenchmarkWatch.Stop();
			}

			// The reference run is timed a second time into the same stopwatch, so warmupWatch
			// holds two runs.
			warmupWatch.Start();
			wastedTime();
			warmupWatch.Stop();

			// The expression simplifies to 3 × action ticks ÷ reference ticks. For example, 1000
			// action ticks against 2000 reference ticks gives 1.5.
			return (3 * Stopwatch.Frequency / (double)warmupWatch.ElapsedTicks * (double)actionBenchmarkWatch.ElapsedTicks / Stopwatch.Frequency);
		}
	}

	public class PerformanceBenchmark
	{
		public static void WasteTime()
		{
			var performanceBenchMark = new PerformanceBenchmark();
			performanceBenchMark.PerformTimingBenchmark(multiplier: 2);
		}

		private readonly Dictionary<string, bool> _dict = new Dictionary<string, bool>();

		private static string NextAlphaString(Random rnd, int minLength, int maxLength)
		{
			// The upper bound of Next is exclusive, so the +1 makes lengths run from 3 to 15
			// inclusive.
			int length = rnd.Next(minLength, maxLength + 1);
			var sb = new System.Text.StringBuilder(length);
			for (int i = 0; i < length; i++)
			{
				sb.Append((char)('a' + rnd.Next(0, 26)));
			}
			return sb.ToString();
		}

		public void PerformTimingBenchmark(int multiplier = 1)
		{
			int iterations = multiplier * 1_000_000;
			_dict.Add("cat", true);
			_dict.Add("dog", false);

			// The fixed seed gives the same key sequence on every run.
			var rnd = new Random(1234);
			int sum = 0;
			for (int i = 0; i < iterations; ++i)
			{
				var randomKey = NextAlphaString(rnd, 3, 15);
				if (!_dict.TryGetValue(randomKey, out var foo) && _dict.Count < 1_000)
				{
					_dict.Add(randomKey, i % 2 > 0);
				}

				sum += Method(i, sum);
			}

			// Clearing lets the instance run again; otherwise adding "cat" would throw on a
			// duplicate key.
			_dict.Clear();
		}

		private int Method(int i, int sum)
		{
			int u = 0;
			if (_dict.TryGetValue("cat", out var boolVal)) u++;
			if (_dict.TryGetValue("nope", out boolVal)) u++;

			for (int k = 0; k < 10; k++)
			{
				if (k != i && k != sum) u *= 2;
			}
			// For example, with u = 1 and ten doublings, u is 1024, its square root is 32, and the
			// result is 32768.
			return (int)Math.Pow((int)Math.Sqrt(u), 3);
		}
	}
}
