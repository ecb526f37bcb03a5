/*
 * Marks calculation nodes as watched or unwatched for uniform ids on the Cell, Range and RangeList
 * axes of a formset. Starting creates the id's node in the formset's calculation node list if
 * needed and sets IsWatched. Stopping clears the flag on the existing node.
 */
using System;
using Sollavo.Core.Collections;
using Formset = Sollavo.Runtime.Structure.Forms.Formset;
using Sollavo.Runtime.Calculation;
using Sollavo.Runtime.Structure.Common;
using Sollavo.Runtime.Structure.Forms.Common;
using Sollavo.Runtime.UniformIds;

namespace Sollavo.Runtime.Structure.Forms.Active.Standard
{
    public class NamedReferenceWatcher : NamedReferenceWatcherBase
    {
        public NamedReferenceWatcher(Formset formset)
        {
            _formset = formset;
        }

        protected override void StartWatching(IUniformId toWatch)
        {
            switch (toWatch.Segment.Axis.AxisId)
            {
                case (ushort)FormsetDomainAxes.Cell:
                case (ushort)FormsetDomainAxes.Range:
                case (ushort)FormsetDomainAxes.RangeList:
                    var cn = toWatch as IHasCalculationNode;
                    if (cn != null)
                    {
                        // Calling MakeCalculationNode rather than reading Node means an id that
                        // has no node yet still gets one to carry the flag.
                        cn.MakeCalculationNode(_formset.CalculationContext.NodeList).IsWatched = true;
                        return;
                    }
                    else
                        throw new NotImplementedException();

                default:
                    throw new NotImplementedException();
            }

        }

        protected override void StopWatching(IUniformId toWatch)
        {
            switch (toWatch.Segment.Axis.AxisId)
            {
                case (ushort)FormsetDomainAxes.Cell:
                case (ushort)FormsetDomainAxes.Range:
                case (ushort)FormsetDomainAxes.RangeList:
                    var cn = toWatch as IHasCalculationNode;
                    if (cn != null)
                    {
                        // Reads Node directly without creating one, so StartWatching must have run
                        // for this id first.
                        cn.Node.IsWatched = false;
                        return;
                    }
                    else
                        throw new NotImplementedException();


                default:
                    throw new NotImplementedException();
            }

        }

        private readonly Formset _formset;

    }
}
