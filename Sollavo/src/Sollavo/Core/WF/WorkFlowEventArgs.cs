using System;

namespace SOLLAVO.Core.WF
{
    /// <summary>Passed to a workflow activator.</summary>
    public class WorkFlowEventArgs : EventArgs
    {
    }
}
