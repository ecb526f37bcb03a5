/*
 * Classifies an EFileAgencyTarget through extension methods: whether it uses MeF, is federal, is
 * the combined federal-state case, or involves a state. The categories overlap, so FederalState is
 * true for both IsFedState and IsState, and FederalMef for both IsMef and IsFederal. Only IsMef
 * throws for a value outside its list; the other three return false.
 */
using System;
using System.Collections.Generic;

namespace Sollavo.Taxes.ElectronicFiling
{
    public static class EFileAgencyTargetExtensions
    {
        public static bool IsMef(this EFileAgencyTarget efileAgencyTarget)
        {
            // Any value not named in these cases reaches default and throws, rather than being
            // treated as non-MeF.
            switch (efileAgencyTarget)
            {
                case EFileAgencyTarget.Federal:
                case EFileAgencyTarget.FederalState:
                case EFileAgencyTarget.FederalStateOnly:
                case EFileAgencyTarget.StandAloneState:
                    return false;
                case EFileAgencyTarget.FederalMef:
                case EFileAgencyTarget.StateMef:
                    return true;
                default:
                    throw new Exception("Unknown efile target agency type");
            }
        }

        public static bool IsFederal(this EFileAgencyTarget efileAgencyTarget)
        {
            return new List<EFileAgencyTarget>() {EFileAgencyTarget.Federal, EFileAgencyTarget.FederalMef}.Contains(
                efileAgencyTarget);
        }

        public static bool IsFedState(this EFileAgencyTarget efileAgencyTarget)
        {
            return efileAgencyTarget == EFileAgencyTarget.FederalState;
        }

        public static bool IsState(this EFileAgencyTarget efileAgencyTarget)
        {
            return
                new List<EFileAgencyTarget>()
                    {
                        EFileAgencyTarget.FederalState, EFileAgencyTarget.FederalStateOnly,
                        EFileAgencyTarget.StandAloneState, EFileAgencyTarget.StateMef
                    }.
                    Contains(efileAgencyTarget);
        }
    }
}
