/*
 * Converts a stored form master into a destination repository. It gets or creates the entry with
 * the same Id there and lets a converter fill it. The shorter overload supplies the standard
 * presentation and static calc factories.
 */
using System;
using Sollavo.Runtime.Presentation;
using Sollavo.Runtime.Presentation.Standard;
using Sollavo.Runtime.Structure.Forms.Masters;
using Sollavo.Runtime.Structure.Forms.Static;
using Sollavo.Runtime.Structure.Forms.Static.Standard;

namespace Sollavo.Runtime.Structure.Forms.Conversion
{
  public static class FormMasterConversionExtensions
  {
    public static IStoredFormMaster ConvertInto( this IStoredFormMaster master, IFormMasterRepository destinationRepository, IFormMasterConverter converter)
    {
      return master.ConvertInto(destinationRepository, converter, new StandardFormPresentationFactory(), new StandardStaticCalcFactory());
    }

    public static IStoredFormMaster ConvertInto( this IStoredFormMaster master, IFormMasterRepository destinationRepository, IFormMasterConverter converter, IFormPresentationFactory formPresentationFactory, IStaticCalcFormFactory staticCalcFormFactory)
    {
      bool createdNew;
      // Only master.Id is read from the source master. An existing entry with that Id is reused
      // and converted in place, and createdNew is not checked.
      var newMaster = destinationRepository.Masters.GetOrCreateItem(master.Id, out createdNew);

      bool modified;
      // Converts into the destination master; the out flag reports whether an error occurred.
      converter.Convert(newMaster, formPresentationFactory, staticCalcFormFactory, out modified);
      // Throwing here means a caller never receives a master that the converter flagged.
      if (modified)
        throw new InvalidOperationException("Form master conversion failed.");

      return  newMaster;
    }
  }
}
