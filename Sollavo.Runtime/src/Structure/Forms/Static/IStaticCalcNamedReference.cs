using Sollavo.Core.Collections;
using Sollavo.Core.Metadata;
using Sollavo.Core.Values;
using Sollavo.Runtime.Calculation.Ast;
using Sollavo.Runtime.Calculation.Reference;
using Sollavo.Runtime.UniformIds;
using System;
using Sollavo.Core;


namespace Sollavo.Runtime.Structure.Forms.Static
{
    /// <summary>
    /// Low level interface for a named reference object in static calc
    /// </summary>
    public interface IStaticCalcNamedReference
        : IHasUniformId, IIdentifiable<String>
    {
        /// <summary>
        /// Settable so the target can be replaced after loading.
        /// </summary>
        IReference Reference { get; set; }
        
    }
}
