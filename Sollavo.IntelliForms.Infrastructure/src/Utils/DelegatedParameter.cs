/*
 * Builds Unity ParameterValue objects as DelegatedParameter<T>, each wrapping a factory delegate
 * that takes either no argument or the resolve context.
 */
using System;
using Unity.Injection;
using Unity.Resolution;

namespace Sollavo.IntelliForms.Infrastructure.Utils
{
  public static class DelegatedParameter
  {
    public static ParameterValue Create<T>(Func<T> factory)
    {
      return new DelegatedParameter<T>(factory);
    }

    public static ParameterValue Create<T>(Func<IResolveContext, T> factory)
    {
      return new DelegatedParameter<T>(factory);
    }
  }
}
