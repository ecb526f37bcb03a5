using System.Runtime.CompilerServices;
using Sollavo.Core;
using Sollavo.Core.Desktop.Horizons;
using Sollavo.Core.DynamicCompiler;
using Sollavo.Core.Execution;
using Sollavo.Core.Extension;
using Sollavo.Core.Identity;
using Sollavo.Core.MetaModels;
using Sollavo.Core.Metadata;
using Sollavo.Core.Storage;
using Sollavo.Runtime.Structure.Forms.Client;
using Sollavo.Core.Extensions.Commands;
using Sollavo.Runtime.Structure.Forms.Client.Dependence;
using Sollavo.Runtime.Structure.Forms.Common.Dependence;
using Sollavo.Runtime.Structure.Forms.Common.Raven;
using Sollavo.Runtime.Structure.Forms.DataModel;
using Sollavo.Runtime.Structure.Forms.Execution;
using Sollavo.Runtime.Structure.Forms.Sheets;
using Sollavo.Runtime.Structure.Forms.Sheets.Metadata;
using Sollavo.Runtime.Structure.Forms.SpreadSheetDataModel;
using Sollavo.Runtime.Structure.Forms.State;
using Sollavo.Runtime.Structure.Forms.Transformations;
using Sollavo.Runtime.Structure.Forms.UI.SingleElements.Grid2;
using Sollavo.Runtime.Structure.Forms.Z;

namespace Sollavo.Runtime.Structure.Forms.Common
{
    public partial class FormsetDescriptor : DynamicDescriptorBase<FormsetId>, IFormsetDescriptor
    {
        #region Fields
        #endregion
    }
}
