/*
 * Serves form master descriptors and manifest servers for several years by passing each call on to
 * a per-year pair. The generator builds that pair the first time a year is asked for. The pair is
 * then cached, so later calls for that year reuse it. Any year can be requested, but Descriptors
 * and RepositoryUpdated cover only AvailableYears.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reactive;
using System.Reactive.Linq;
using Sollavo.Runtime.Structure.Forms.Masters;
using Sollavo.Runtime.Structure.Manifests;

namespace Sollavo.IntelliForms.Forms
{
    public class FileBasedMultiYearFormMasterRepository : IFileBasedMultiYearFormMasterRepository
    {
        private readonly Func<int, Tuple<IFormMasterRepository, IManifestServer>> _repositoryGenerator;
        private readonly ConcurrentDictionary<int, Tuple<IFormMasterRepository, IManifestServer>> _repositories;
        private readonly IObservable<Unit> _manifestChanged;

        /// <summary>
        /// repoDir is only stored and exposed as RootDirectory.
        /// </summary>
        public FileBasedMultiYearFormMasterRepository(string repoDir, IEnumerable<int> availableYears, Func<int, Tuple<IFormMasterRepository, IManifestServer>> repositoryGenerator, IObservable<Unit> manifestChanged)
        {
            _manifestChanged = manifestChanged;
            _repositories = new ConcurrentDictionary<int, Tuple<IFormMasterRepository, IManifestServer>>();
            _repositoryGenerator = repositoryGenerator;
            // Sorted ascending so Descriptors yields years in order; given {2021, 2019}, the 2019
            // descriptors come first. OrderBy is deferred, so the source sequence is read again on
            // each enumeration.
            AvailableYears = availableYears.OrderBy(d => d);
            RootDirectory = repoDir;
        }

        public IEnumerable<int> AvailableYears { get; private set; }

        public IFormMasterDescriptor GetDescriptorByName(int year, string name)
        {
            return GetRepository(year).GetDescriptorByName(name);
        }

        public IFormMasterDescriptor GetDescriptorById(FormMasterId id)
        {
            return GetRepository(id.Year).GetDescriptorById(id);
        }

        public void UpdateDescriptor(IFormMasterDescriptor descriptor)
        {
            GetRepository(descriptor.Id.Year).UpdateDescriptor(descriptor);
        }

        public IFormMasterRepository GetRepository(int year)
        {
            // If two threads request a new year at once, GetOrAdd may call the generator twice.
            // Only one pair is kept, and both callers get that pair.
            return _repositories.GetOrAdd(year, _repositoryGenerator).Item1;
        }

        public IManifestServer GetManifestServer(int year)
        {
            // Shares the cache with GetRepository, so a year's repository and manifest server come
            // from the same generator result.
            return _repositories.GetOrAdd(year, _repositoryGenerator).Item2; 
        }

        public IObservable<FormMasterId> RepositoryUpdated
        {
            // Merges the available years, read again on each manifest change, so a year that an
            // update adds joins; a year reached only through GetRepository adds no updates here.
            get { return _manifestChanged.StartWith(Unit.Default).SelectMany(_ => AvailableYears).Distinct().Select(year => GetRepository(year).RepositoryUpdated).Merge(); }
        }

        public IQueryable<IFormMasterDescriptor> Descriptors
        {
            get
            {
                // Builds a new in-memory sequence of every available year's descriptors on each
                // read; AsQueryable only wraps it, so queries run over the concatenated results.
                return AvailableYears.Select(year => new {year, repo = GetRepository(year)})
                                     .SelectMany(d => d.repo.Descriptors, (e, d) => d)
                                     .AsQueryable();
            }
        }

        public string RootDirectory { get; private set; }
    }
}
