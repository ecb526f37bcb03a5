using System;
using Unity.Builder;
using Unity.Injection;

namespace Sollavo.IntelliForms.Infrastructure.Utils
{
  public static class DelegatedParameter
  {
    /// <summary>
    /// Wraps a factory so the value is produced when Unity resolves the parameter, not when it is
    /// registered.
    /// </summary>
    public static InjectionParameterValue Create<T>(Func<T> factory)
    {
      return new DelegatedParameter<T>(factory);
    }

    public static InjectionParameterValue Create<T>(Func<IBuilderContext, T> factory)
    {
      return new DelegatedParameter<T>(factory);
    }
  }
}
