/*
 * Builds filter expression strings for list queries from a selection state. Both GetQuery
 * overloads take the current query, an all-selected flag and a delimited string of selected keys.
 * They then replace the query with a membership test on a parameter placeholder, append an
 * exclusion test to it, or return it unchanged. The selected values themselves never go into the
 * string; the caller binds them to the placeholders.
 */
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Infrastructure;
using SOLLAVO.Core.Security.BusinessObjects;
using System;
using System.Linq;
using System.Web;

namespace SOLLAVO.Core.Web.Mvc
{  
    public class Lists
    {   
         
        public static string GetQuery(string query, bool allSelected, string selected, string propertyKeyName)
        {
            string vquery = query;
            if (!allSelected && !String.IsNullOrEmpty(selected))
            {
                // Split always returns at least one element, so this test passes whenever selected
                // is non-empty. With explicit picks, the incoming query is discarded and replaced
                // by the membership test.
                if (selected.Split(char.Parse("|")).Count() > 0)
                { 
                    vquery = "@0.Contains(" + propertyKeyName + ")";
                }
            }
            else if (allSelected || !String.IsNullOrEmpty(selected))
            {
                // All selected with some keys listed means those keys are excluded: query "Active"
                // and key "Id" give "Active And  @0.Contains(Id) == false ". All selected with
                // nothing listed, or nothing selected at all, returns the query as given.
                if (allSelected && !String.IsNullOrEmpty(selected))
                {
                    if (selected.Split(char.Parse("|")).Count() > 0)
                    {
                        System.Text.StringBuilder builder = new System.Text.StringBuilder();
                        builder.Append(query);
                        if (query.Length > 0)
                            builder.Append(" And ");
                        builder.Append(" @0.Contains(" + propertyKeyName + ") == false ");
                        vquery = builder.ToString();
                    }
                }
            } 
            return vquery;
        }
        /// <summary>
        /// Applies the same rules to several key properties, one clause each, joined by " AND ".
        /// Here the selection is split on commas instead of pipes, and clauses refer to properties
        /// through outerIt.
        /// </summary>
        public static string GetQuery(string query, bool allSelected, string selected, params string[] propertyKeyNames)
        {
            
            System.Text.StringBuilder builder = new System.Text.StringBuilder();

            int i = 0;

            foreach (string propertyKeyName in propertyKeyNames)
            {

                if (builder.Length > 0)
                    builder.Append(" AND ");

                if (!allSelected && !String.IsNullOrEmpty(selected))
                {
                    if (selected.Split(char.Parse(",")).Count() > 0)
                    {
                        // With selected "x" and keys A and B, this yields "@0.Contains(outerIt.A)
                        // AND @1.Contains(outerIt.B)".
                        builder.Append("@" + i.ToString() + ".Contains(outerIt." + propertyKeyName + ")");
                    }
                }
                else if (allSelected || !String.IsNullOrEmpty(selected))
                {
                    if (allSelected && !String.IsNullOrEmpty(selected))
                    {
                        if (selected.Split(char.Parse(",")).Count() > 0)
                        {

                            System.Text.StringBuilder localBuilder = new System.Text.StringBuilder();
                            // In the exclusion case, each clause repeats the whole incoming query
                            // in front of its own test.
                            localBuilder.Append(query);
                            if (query.Length > 0)
                                localBuilder.Append(" And ");
                            localBuilder.Append(" @" + i.ToString() + ".Contains(outerIt." + propertyKeyName + ") == false ");
                            builder.Append(localBuilder.ToString());
                        }
                    }
                }

                // The index advances even when no clause was added, so placeholder @i always
                // matches the i-th property.
                i++;
            }
            // An empty builder means no clause applied, so the query comes back unchanged.
            return builder.Length > 0 ? builder.ToString() : query;
        }
        
    }
}
