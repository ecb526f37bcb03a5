using Sollavo.Runtime.Presentation;
using Sollavo.Runtime.Structure.Forms.Masters;
using Sollavo.Runtime.Structure.Forms.Static;

namespace Sollavo.Runtime.Structure.Forms.Conversion
{
  /// <summary>
  /// Used by the FormsetLoader to convert a form master 'up' from an older format to the latest
  /// format. The primary elements in a form that change over time are the calc engine and the UI.
  /// </summary>
  public interface IFormMasterConverter
  {
    /// <summary>
    /// errorOccurred reports whether the conversion failed, since the method returns nothing.
    /// </summary>
    void Convert(IStoredFormMaster master, IFormPresentationFactory formPresentationFactory,
      IStaticCalcFormFactory staticCalcFormFactory, out bool errorOccurred);
  }
}
