/*
 * Base for Unity container extensions; InheritedExport makes MEF export every subclass under this
 * base type.
 */
using System.ComponentModel.Composition;
using Unity.Extension;

namespace Sollavo.IntelliForms.Infrastructure
{
  [InheritedExport(typeof(IntelliFormsContainerExtension))]
  public abstract class IntelliFormsContainerExtension : UnityContainerExtension
  { }
}
