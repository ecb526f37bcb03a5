using System;
using Unity.Injection;
using Unity.Resolution;

namespace Sollavo.IntelliForms.Infrastructure.Utils
{
  /// <summary>
  /// An injection parameter whose value the factory makes each time Unity resolves the
  /// parameter; made through DelegatedParameter.Create.
  /// </summary>
  public class DelegatedParameter<T> : ParameterValue, IResolve
  {
    private readonly Func<IResolveContext, T> _factory;

    public DelegatedParameter(Func<T> factory)
      : this(context => factory())
    {
    }

    public DelegatedParameter(Func<IResolveContext, T> factory)
    {
      _factory = factory ?? throw new ArgumentNullException(nameof(factory));
    }

    /// <summary>
    /// Fits a parameter that a T can be given to.
    /// </summary>
    public override bool Equals(Type type)
    {
      return type != null && type.IsAssignableFrom(typeof(T));
    }

    public object Resolve<TContext>(ref TContext context) where TContext : IResolveContext
    {
      return _factory(context);
    }
  }
}
