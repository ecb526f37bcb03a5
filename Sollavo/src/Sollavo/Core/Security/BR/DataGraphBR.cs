/*
 * Counts users or companies created since a start date, grouped by calendar month, for a history
 * chart. Each entry is keyed by the two-digit month, a slash and the year. Entries are added
 * newest month first.
 */
using SOLLAVO.Core.Security.BusinessObjects;
using System;
using System.Collections.Generic;
using System.Linq;

namespace SOLLAVO.Core.Security.BR
{
    public class DataGraphBR
    {
        /// <summary>
        /// Only rangeType m sets a start, lengthRange months before now; for example 6 gives now
        /// minus six months. Any entityName other than secUser or secCompany returns an empty
        /// dictionary.
        /// </summary>
        public Dictionary<String, int> GetHistoricalAdded(String rangeType, int lengthRange, String entityName)
        {
            Dictionary<String, int> historical = new Dictionary<string, int>();
            DateTime today = DateTime.Now;
            DateTime? rangeStart = null;
            if (rangeType == "m")
                rangeStart = today.AddMonths(-lengthRange);
            switch (entityName)
            {
                case "secUser":
                    // Grouping reads CreatedDate.Value, so each matched row needs a CreatedDate.
                    var totalUsers = secUsersBR.Instance.GetBy(p => p.CreatedDate >= rangeStart)
                            .GroupBy( g => new { month = g.CreatedDate.Value.Month, year = g.CreatedDate.Value.Year })
                                .Select(g => new { month = g.Key.month, year = g.Key.year, count = g.Count() })
                                    .OrderByDescending(p => p.year).ThenByDescending(p => p.month) ;
                    int index = 0;
                    foreach (var item in totalUsers)
                    {
                        // Month 4 is padded to 04 and month 11 stays 11. Month and year together
                        // make each key unique, so Add never meets a duplicate.
                        historical.Add((item.month<10?"0":"")+item.month.ToString() + "/" + item.year.ToString(), item.count);
                        index++;
                    }

                break;

                case "secCompany":
                    var totalCompanies = secCompaniesBR.Instance.GetBy(p => p.CreatedDate >= rangeStart)
                            .GroupBy(g => new { month = g.CreatedDate.Value.Month, year = g.CreatedDate.Value.Year })
                                .Select(g => new { month = g.Key.month, year = g.Key.year, count = g.Count() })
                                    .OrderByDescending(p => p.year).ThenByDescending(p => p.month);
                    index = 0;
                    foreach (var item in totalCompanies)
                    {
                        historical.Add((item.month < 10 ? "0" : "") + item.month.ToString() + "/" + item.year.ToString(), item.count);
                        index++;
                    }
                break;
            }

            return historical;
        }
    }
}
