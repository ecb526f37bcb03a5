/*
 * Supplies the write side of the stored form master interface. Every member throws
 * NotImplementedException, so this master can only read content that is already stored and never
 * generates files.
 */
using Sollavo.Core;
using Sollavo.Runtime.Presentation;
using Sollavo.Runtime.Structure.Forms.Static;
using System;
using System.IO;

namespace Sollavo.Runtime.Structure.Forms.Masters.Storage
{
    public partial class WebBasedFormMaster
    {
        /// <summary>
        /// Callers that need to save calcs or presentations must use another master type, because
        /// the calls fail here.
        /// </summary>
        public void SaveStaticCalcs(IStaticCalcForm data, Action<IStaticCalcForm, IFormMasterDescriptor> updateFormMasterDescriptor = null)
        {
            throw new NotImplementedException("File generation is not supported using a WebBasedFormMaster.  Did you mean to use FileBasedFormMaster?");
        }

        public void SaveFormPresentation(IFormPresentation data, Action<IFormPresentation, IFormMasterDescriptor> updateFormMasterDescriptor = null)
        {
            throw new NotImplementedException("File generation is not supported using a WebBasedFormMaster.  Did you mean to use FileBasedFormMaster?");
        }

        public void SaveFormulaContent(MemoryStream contentStream, MemoryStream supportStream)
        {
            throw new NotImplementedException("File generation is not supported using a WebBasedFormMaster.  Did you mean to use FileBasedFormMaster?");
        }

        /// <summary>
        /// Hashes cannot be generated here, only checked through ValidateHashes.
        /// </summary>
        public void GenerateHashes()
        {
            throw new NotImplementedException("File generation is not supported using a WebBasedFormMaster.  Did you mean to use FileBasedFormMaster?");
        }
    }
}
