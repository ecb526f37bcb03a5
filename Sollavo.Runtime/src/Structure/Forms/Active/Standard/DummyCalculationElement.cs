/*
 * Placeholder calculation element that reports itself as not updatable. Every other member throws
 * NotImplementedException, so only IsUpdatable can be read from it.
 */
namespace Sollavo.Runtime.Structure.Forms.Active.Standard
{
    using System;

    using Sollavo.Runtime.Calculation;
    using Sollavo.Runtime.UniformIds;

    public class DummyCalculationElement : ICalculationElement
    {
        public bool IsUpdatable => false;

        public IUpdatableElement UpdatableElement => throw new NotImplementedException();

        public INavigableByUniformId FunctionContext => throw new NotImplementedException();

        public void OnValueChanged()
        {
            throw new NotImplementedException();
        }

        public void OnFormulaChanged()
        {
            throw new NotImplementedException();
        }
    }
}
