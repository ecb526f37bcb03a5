namespace Sollavo.Runtime.Structure.Forms.Common
{
    using Sollavo.Core.Values;
    using Sollavo.Runtime.UniformIds;

    /// <summary>
    /// Ось для отношения 'Форма, к которой принадлежит сущность.'
    /// </summary>
    public class UniformIdAxisCurrentFormset : UniformIdAxisRelative
    {
        // Конструктор.
        public UniformIdAxisCurrentFormset(int id, string axisName)
            : base(id, axisName)
        {
        }

        // Проверка совпадений.
        public override bool Matches(object thisAxisValue, IUniformIdSegment otherSegment,
                                     ref bool shortCircuit)
        {
            // Only the axis id is compared, so any formset segment matches, whatever its value.
            int otherAxisId = otherSegment.Axis.AxisId;

            // Любой попавшийся фомртсет-сущность совпадает со всеми фомртсетами-сущности.
            if (otherAxisId == FormsetUniformIdAxis.FormsetAxisId)
            {
                shortCircuit = true;
                return true;
            }

            return false;
        }
    }
}
