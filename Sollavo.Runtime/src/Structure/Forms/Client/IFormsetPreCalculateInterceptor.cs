/*
 * Exposes the PreCalculate stream of FormsetPreCalculateArgs to subscribers.
 */
using System;

namespace Sollavo.Runtime.Structure.Forms.Client
{
  public interface IFormsetPreCalculateInterceptor
  {
    IObservable<FormsetPreCalculateArgs> PreCalculate { get; }
  }
}
