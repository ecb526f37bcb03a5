namespace Sollavo.Runtime.Structure.Forms.Common
{
    using Sollavo.Core.Values;
    using Sollavo.Runtime.UniformIds;

    /// <summary>
    /// Ось для отношения 'Лист, к которому принадлежит сущность.'
    /// </summary>
    public class UniformIdAxisCurrentSheet : UniformIdAxisRelative
    {
        // Конструктор.
        public UniformIdAxisCurrentSheet(int id, string axisName)
            : base(id, axisName)
        {
        }

        // Проверка совпадений.
        public override bool Matches(object thisAxisValue, IUniformIdSegment otherSegment,
                                     ref bool shortCircuit)
        {
            // Only the axis id is compared, so any sheet segment matches, whatever its value.
            int otherAxisId = otherSegment.Axis.AxisId;

            // Любой попавшийся лист-сущность совпадает со всеми листами-сущности.
            if (otherAxisId == FormsetUniformIdAxis.SheetAxisId)
            {
                shortCircuit = true;
                return true;
            }

            return false;
        }
    }
}
