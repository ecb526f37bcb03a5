/*
 * Creates a new formset from an existing one. It copies the persistable data without its forms,
 * lets a caller inspect or veto the copy, and then builds the formset through the injected
 * factory.
 */
using Sollavo.Core;
using Sollavo.Runtime.Structure.Forms;
using Sollavo.Runtime.Structure.Forms.Client;
using Sollavo.Runtime.Structure.Forms.Data;
using Sollavo.Runtime.Structure.Forms.Data.Standard;
using System;

namespace Sollavo.Taxes
{
    public class FormsetDuplicator : IFormsetDuplicator<IFormset>
    {
        readonly IFormsetFactory _formsetFactory;
        readonly IFormsetDataFactory _formsetDataFactory;
        readonly FormsetDataDuplicator _dataDuplicator;

        public FormsetDuplicator(IFormsetFactory formsetFactory)
        {
            _formsetFactory = formsetFactory;
            _dataDuplicator = new FormsetDataDuplicator();

            _formsetDataFactory = new FormsetDataFactory();
        }

        public IFormset Duplicate(IFormset original, Func<FormsetId, IFormsetData, bool> updateDuplicatedReturn)
        {
            // original must implement IHasPersistableFormsetData, or the cast throws
            // InvalidCastException. SkipForms leaves the forms out of the copy.
            var duplicate = _dataDuplicator.DuplicateFormset(((IHasPersistableFormsetData)original).GetPeristableData().Data, _formsetDataFactory, FormsetDataDuplicaterOptions.SkipForms);
            // The copy's Id must be Guid text, because the new FormsetId is parsed from it.
            var formsetId = new FormsetId(new Guid(((IIdentifiable<string>)duplicate).Id));

            // A null callback counts as approval. The callback receives the same data object later
            // passed to Create, and returning false discards the copy without creating a formset.
            var shouldContinue = updateDuplicatedReturn?.Invoke(formsetId, duplicate);

            if (!shouldContinue.GetValueOrDefault(true))
            {
                return null;
            }

            var newFormset = _formsetFactory.Create(formsetId, duplicate, FormsetFactoryCreateFlags.None);

            return newFormset;
        }
    }
}
