/*
 * A value-less axis that reports itself as relative; its constructor is protected, so instances
 * come only from subclasses.
 */
namespace Sollavo.Runtime.UniformIds
{
    public class UniformIdAxisRelative : UniformIdAxisNull
    {
        protected UniformIdAxisRelative(int id, string axisName) : base(id, axisName)
        {
        }

        public override bool IsRelative
        {
            get { return true; }
        }
    }
}
