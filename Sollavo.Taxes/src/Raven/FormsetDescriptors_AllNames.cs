/*
 * RavenDB map-reduce index that gathers the Id and Name of every formset descriptor into a single
 * result.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Raven.Client.Indexes;
using Sollavo.Runtime.Structure.Forms.Client;
using Sollavo.Runtime.Structure.Forms.Common;

namespace Sollavo.Taxes.Raven
{
    public class FormsetDescriptors_AllNames : AbstractIndexCreationTask<FormsetDescriptor, FormsetDescriptors_AllNames.Result>
    {
        public FormsetDescriptors_AllNames()
        {
            // Each descriptor maps to a one-item Results array, the same shape Reduce outputs, so
            // RavenDB can re-reduce partial results.
            Map = f => from f2 in f
                       select new { Results = new[] { new { f2.Id, f2.Name } } };

            // Grouping by the constant true puts every entry in one group; three descriptors yield
            // one result holding three items.
            Reduce = results => from result in results
                                group result by true into g
                                select new { Results = g.SelectMany(g2 => g2.Results) };
        }

        public class Result
        {
            public IEnumerable<ResultItem> Results { get; set; }
        }

        public class ResultItem
        {
            public string Id { get; set; }
            public string Name { get; set; }
        }
    }
}
