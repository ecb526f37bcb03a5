/*
 * Finds return names that resemble a given text by merging names from a database index with names
 * of returns that are open right now. Event subscriptions made in the constructor keep the
 * open-return map up to date, so open returns not yet in the index still count. Each return is
 * reported once.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using Prism.Events;
using Sollavo.Core.Data;
using Sollavo.Runtime;
using Sollavo.Runtime.Structure.Forms.Client;
using Sollavo.Taxes.Messages;
using Sollavo.Taxes.Raven;

namespace Sollavo.Taxes
{
    [Export(typeof(IReturnNameDirectory))]
    public class ReturnNameDirectory : IReturnNameDirectory
    {
        private readonly Core.Data.IDatabase _database;
        private readonly Dictionary<FormsetId, string> openReturnNames = new Dictionary<FormsetId, string>();

        [ImportingConstructor]
        public ReturnNameDirectory(Core.Data.IDatabase database, IEventAggregator eventAggregator)
        {
            _database = database;

            eventAggregator.GetEvent<ReturnOpenedEvent>().Subscribe(a =>
            {
                // A repeated open event for the same formset keeps the first name, since
                // Dictionary.Add would throw on a duplicate key.
                if (!openReturnNames.ContainsKey(a.Formset.Id))
                    openReturnNames.Add(a.Formset.Id, a.ReturnName);
            });

            eventAggregator.GetEvent<ReturnClosedEvent>().Subscribe(a => openReturnNames.Remove(a.formset.Id));
        }

        public IEnumerable<string> GetSimilarReturnNames(string name)
        {
            using (var session = _database.OpenSession())
            {
                var result = session.Query<FormsetDescriptors_AllNames.Result>("FormsetDescriptors/AllNames").FirstOrDefault();
                if (result == null)
                    return Enumerable.Empty<string>();

                // Index ids are split on '/' and their second segment is parsed as the formset id.
                // Only stored names containing the text (ordinal, case-sensitive) are kept, while
                // every open name is added unfiltered.
                var all = result.Results.Where(n => n.Name.Contains(name)).Select(i => Tuple.Create(FormsetId.Parse(i.Id.Split('/')[1]), i.Name));
                all = all.Concat(openReturnNames.Select(r => new Tuple<FormsetId, string>(r.Key, r.Value)));
                // Entries are deduplicated by formset id, so a return that is both stored and open
                // yields one name.
                return all.Distinct(i => i.Item1).Select(i => i.Item2);
            }
        }
    }
}
