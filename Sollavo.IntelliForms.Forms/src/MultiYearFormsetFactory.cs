/*
 * Sends each Create call to a formset factory for that year, built on first use from the
 * multi-year repository. Every per-year factory's Created and PreCalculate events are relayed into
 * two shared subjects, so subscribers see formsets of all years through one stream. A lock guards
 * the factory dictionary, so concurrent first calls for a year build only one factory.
 */
using System;
using System.Collections.Generic;
using System.Reactive.Subjects;
using Sollavo.Runtime.Structure.Forms;
using Sollavo.Runtime.Structure.Forms.Client;
using Sollavo.Runtime.Structure.Forms.Data;

namespace Sollavo.IntelliForms.Forms
{
    /// <summary>
    /// Creates formsets of any year: each year has its own formset factory over that year's form
    /// master repository, made on first use. The formsets every year's factory creates, and their
    /// pre-calculate events, come out of this one factory.
    /// </summary>
    public class MultiYearFormsetFactory : IMultiYearFormsetFactory
    {
        private readonly IMultiYearFormMasterRepository _repository;
        /// <summary>
        /// Keyed by tax year and filled only inside GetFactory while its lock is held.
        /// </summary>
        private readonly Dictionary<int, IFormsetFactory> _factories = new Dictionary<int, IFormsetFactory>();
        /// <summary>
        /// These subjects relay the per-year events; a subscriber gets only the events raised after
        /// it subscribes.
        /// </summary>
        private readonly Subject<IFormset> _created = new Subject<IFormset>();
        private readonly Subject<FormsetPreCalculateArgs> _preCalculate = new Subject<FormsetPreCalculateArgs>();

        public MultiYearFormsetFactory(IMultiYearFormMasterRepository repository)
        {
            // A null repository fails at construction, not at the first Create.
            if (repository == null)
                throw new ArgumentNullException(nameof(repository));

            _repository = repository;
        }

        public IObservable<IFormset> Created
        {
            get { return _created; }
        }

        public IObservable<FormsetPreCalculateArgs> PreCalculate
        {
            get { return _preCalculate; }
        }

        public IFormset Create(int year, FormsetFactoryCreateFlags createdEventFlags = FormsetFactoryCreateFlags.None)
        {
            // Example: Create(2023) builds the 2023 factory on its first call, and later calls for
            // 2023 reuse it.
            return GetFactory(year).Create(createdEventFlags);
        }

        public IFormset Create(int year, FormsetId id, IFormsetData data = null, FormsetFactoryCreateFlags createdEventFlags = FormsetFactoryCreateFlags.None)
        {
            return GetFactory(year).Create(id, data, createdEventFlags);
        }

        private IFormsetFactory GetFactory(int year)
        {
            lock (_factories)
            {
                IFormsetFactory factory;
                if (!_factories.TryGetValue(year, out factory))
                {
                    factory = new AppFormsetFactory(_repository.GetRepository(year));
                    // Both subscriptions are made before the factory is stored and returned, so no
                    // event from a formset it creates is missed.
                    factory.PreCalculate.Subscribe(_preCalculate.OnNext);
                    factory.Created.Subscribe(_created.OnNext);
                    _factories.Add(year, factory);
                }

                return factory;
            }
        }
    }
}
