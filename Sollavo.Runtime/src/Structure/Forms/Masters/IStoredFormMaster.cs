/*
 * A stored form master identified by FormMasterId, with its descriptor, paired load and save
 * operations for static calcs, form presentation and raw formula content, and hash generation and
 * validation.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Sollavo.Core;
using Sollavo.Runtime.Presentation;
using Sollavo.Runtime.Structure.Forms.Static;

namespace Sollavo.Runtime.Structure.Forms.Masters
{
  public interface IStoredFormMaster : IIdentifiable<FormMasterId>
  {
    IFormMasterDescriptor Descriptor { get; }

    void UpdateDescriptor(IFormMasterDescriptor descriptor);

    IStaticCalcForm LoadStaticCalcs();

    /// <summary>
    /// The optional callback is typed over the static calc form and a form master descriptor.
    /// </summary>
    void SaveStaticCalcs(IStaticCalcForm data,
    Action<IStaticCalcForm, IFormMasterDescriptor> updateFormMasterDescriptor = null);

    IFormPresentation LoadFormPresentation();

    void SaveFormPresentation(IFormPresentation data,
      Action<IFormPresentation, IFormMasterDescriptor> updateFormMasterDescriptor = null);

    /// <summary>
    /// Save the actual master XML content.
    /// </summary>
    void SaveFormulaContent(MemoryStream contentStream, MemoryStream supportStream);

    /// <summary>
    /// Read the actual master XML content.
    /// </summary>
    void ReadFormulaContent(out MemoryStream contentStream, out MemoryStream supportStream);

    void GenerateHashes();

    /// <summary>
    /// ValidateHashes returns a sequence of strings rather than a single pass or fail flag.
    /// </summary>
    IEnumerable<string> ValidateHashes();
  }
}
