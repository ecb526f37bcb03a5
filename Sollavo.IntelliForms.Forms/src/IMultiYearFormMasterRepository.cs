/*
 * Contract over form masters of several years: lists the years, queries all descriptors, finds one
 * by year and name or by id, returns a year's repository or manifest server, and streams ids on
 * update.
 */
using Sollavo.Runtime.Structure.Forms.Masters;
using Sollavo.Runtime.Structure.Manifests;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Sollavo.IntelliForms.Forms
{
    public interface IMultiYearFormMasterRepository
    {
        IEnumerable<int> AvailableYears { get; }
        IObservable<FormMasterId> RepositoryUpdated { get; }
        IQueryable<IFormMasterDescriptor> Descriptors { get; }
        IFormMasterDescriptor GetDescriptorByName(int year, string name);
        IFormMasterDescriptor GetDescriptorById(FormMasterId id);
        IFormMasterRepository GetRepository(int year);
        IManifestServer GetManifestServer(int year);
    }
}
