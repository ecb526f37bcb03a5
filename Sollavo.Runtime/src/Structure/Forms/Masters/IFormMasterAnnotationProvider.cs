/*
 * Returns the form master annotations recorded under a given name.
 */
using System.Collections.Generic;

namespace Sollavo.Runtime.Structure.Forms.Masters
{
  public interface IFormMasterAnnotationProvider
  {
    IEnumerable<FormMasterAnnotation> GetAnnotationsByName(string name);
  }
}
