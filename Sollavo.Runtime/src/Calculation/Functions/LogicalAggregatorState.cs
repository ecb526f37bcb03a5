/*
 * Mutable state for a logical aggregation: the running value, the number of inputs aggregated, and
 * flags for range handling.
 */
using System;
using Sollavo.Core.Values;

namespace Sollavo.Runtime.Calculation.Functions;

public struct LogicalAggregatorState
{
  public LogicalAggregatorValue Value;

  private bool _inRange;
  public bool InRange
  {
    set
    {
      // HasRange is only ever raised here and stays true after InRange drops back to false.
      if (value)
      {
        HasRange = true;
      }
      _inRange = value;
    }
    get { return _inRange; }
  }

  private int _aggregationCount;
  public int AggregationCount
  {
    get { return _aggregationCount; }
    set { _aggregationCount = value; }
  }

  private Boolean _hasRange;
  public bool HasRange
  {
    get { return _hasRange; }
    set { _hasRange = value; }
  }
}
