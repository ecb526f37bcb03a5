/*
 * Creates formsets for the active runtime. Every formset built shares the static calc form
 * resolver and regression-mode flag given to the factory, and is identified by a FormsetRef made
 * from the requested id's string form.
 */
using Sollavo.Runtime.Structure.Forms.Client;
using Sollavo.Runtime.Structure.Forms.Static;

namespace Sollavo.Runtime.Structure.Forms.Active.Standard
{
    public class ActiveFormsetFactory : IActiveFormsetFactory
    {
        private readonly IStaticCalcFormResolver _staticCalcFormResolver;
        private readonly bool _regressionMode;

        /// <summary>
        /// Regression mode is off unless requested, and the choice applies to every formset this
        /// factory creates.
        /// </summary>
        public ActiveFormsetFactory(IStaticCalcFormResolver staticCalcFormResolver, bool regressionMode = false)
        {
            _staticCalcFormResolver = staticCalcFormResolver;
            _regressionMode = regressionMode;
        }

        public IFormset Create(FormsetId id)
        {
            return new Formset(_staticCalcFormResolver, new FormsetRef(id.ToString()), _regressionMode);
        }
    }
}
