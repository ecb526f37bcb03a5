/*
 * Keeps, per formset, a list of table names to ignore, held in one dictionary shared by all three
 * methods. Adding creates the formset's list on first use and appends after that. Removing drops
 * the formset entry once its list is empty. The query answers false for any formset with no entry.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using Sollavo.Runtime.Structure.Forms;

namespace Sollavo.IntelliForms.TaxManager
{
    [Export(typeof(SelectFirstFormProcessorContext))]
    public class SelectFirstFormProcessorContext
    {
        public void AddFormToIgnore(IFormset formset, string tablename)
        {
            if (_formsToIgnore.TryGetValue(formset, out IList<string> tableNames))
            {
                tableNames.Add(tablename);
            }
            else
            {
                _formsToIgnore.Add(formset, new List<string>{tablename});
            }
        }

        public void RemoveFormToIgnore(IFormset formset, string tablename)
        {
            if (_formsToIgnore.TryGetValue(formset, out IList<string> tableNames))
            {
                // List.Remove drops only the first matching name, so a table name added twice
                // stays ignored until it is removed twice.
                tableNames.Remove(tablename);

                // Dropping the key once the list is empty means an emptied formset has no entry,
                // just like one that was never added.
                if (!tableNames.Any())
                {
                    _formsToIgnore.Remove(formset);
                }
            }
        }

        public bool HasFormToIgnore(IFormset formset, string tablename)
        {
            bool ignore = false;

            if (_formsToIgnore.TryGetValue(formset, out IList<string> tableNames))
            {
                ignore = tableNames.Contains(tablename);
            }

            return ignore;
        }

        /// <summary>
        /// Formset keys are looked up with the dictionary's default equality comparer for IFormset.
        /// </summary>
        private readonly IDictionary<IFormset, IList<string>> _formsToIgnore = new Dictionary<IFormset, IList<string>>();
    }
}
