using Sollavo.Runtime.Calculation;
using Sollavo.Runtime.UniformIds;

namespace Sollavo.Runtime.Diagnostics.CalcRegression
{
    /// <summary>
    /// Base class for regression items
    /// </summary>
    public abstract class RegressionBase
    {
        IUniformId _id;

        /// <summary>
        /// Gets the unique id of this element
        /// </summary>
        public IUniformId Id
        {
            get { return _id; }

            // Each assigned id is converted with CreatePortableId, and a null value throws.
            protected set { _id = value.CreatePortableId(); }
        }


        protected RegressionBase()
        {
        }
    }
}
