namespace Sollavo.Runtime.Structure.Forms.Common
{
    using Sollavo.Core.Values;
    using Sollavo.Runtime.UniformIds;

    /// <summary>
    /// Ось для отношения 'Форма, к которой принадлежит сущность.'
    /// </summary>
    public class UniformIdAxisCurrentForm : UniformIdAxisRelative
    {
        // Конструктор.
        public UniformIdAxisCurrentForm(int id, string axisName)
            : base(id, axisName)
        {
        }

        // Проверка совпадений.
        public override bool Matches(object thisAxisValue, IUniformIdSegment otherSegment,
                                     ref bool shortCircuit)
        {
            // The value of this axis is ignored; only the axis of the other segment decides the
            // match.
            int otherAxisId = otherSegment.Axis.AxisId;

            // Любая попавшаяся форма-сущность или форма по её FormKey.
            // совпадает со всеми формами-сущностями и формами по FormKey.
            if (otherAxisId == FormsetUniformIdAxis.FormAxisId ||
                otherAxisId == (int)FormsetDomainAxes.Master)
            {
                // Setting shortCircuit tells the caller the match is already decided.
                shortCircuit = true;
                return true;
            }

            return false;
        }
    }
}
