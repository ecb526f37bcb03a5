/*
 * MEF-exported factory that wraps the given formset view model in a new IfStartCellProcessor on
 * every Create call.
 */
using System.ComponentModel.Composition;
using Sollavo.IntelliForms.BaseModels.Interfaces.Forms;

namespace Sollavo.IntelliForms.BaseModels.UI.Forms
{
  [Export( typeof( IIfStartCellProcessorFactory ) )]
  public class StartCellProcessorFactory : IIfStartCellProcessorFactory
  {
    public IIfStartCellProcessor Create( IIfFormsetViewModel formsetViewModel )
    {
      return new IfStartCellProcessor( formsetViewModel );
    }
  }
}
