/*
 * Creates formsets for a year, either new or with a given id and optional data, with optional
 * creation flags; Created streams formsets, and the base interface adds pre-calculation
 * interception.
 */
using Sollavo.Runtime.Structure.Forms;
using Sollavo.Runtime.Structure.Forms.Client;
using System;
using Sollavo.Runtime.Structure.Forms.Data;

namespace Sollavo.IntelliForms.Forms
{
    public interface IMultiYearFormsetFactory : IFormsetPreCalculateInterceptor
    {
        IObservable<IFormset> Created { get; }
        IFormset Create(int year, FormsetFactoryCreateFlags createdEventFlags = FormsetFactoryCreateFlags.None);
        IFormset Create(int year, FormsetId id, IFormsetData data = null, FormsetFactoryCreateFlags createdEventFlags = FormsetFactoryCreateFlags.None);
    }
}
