/*
 * Builds and rewrites System.Linq.Dynamic.Core filter strings. The GetQuery overloads turn a
 * selection state (an all-selected flag plus a list of keys) into Contains clauses over positional
 * parameters @0, @1 and so on, which the caller must supply. ReplaceCustomDateFilters swaps
 * relative-date tokens for DateTime(...) literals. ExtractSpecificProperties pulls the conditions
 * on given properties out of a query, using ContainsAny and CleanPartExpression as helpers. Every
 * method is static and they share no state.
 */
using Microsoft.AspNetCore.Http;
using Newtonsoft.Json;
using SOLLAVO.Core.Common.Entities;
using SOLLAVO.Core.Data;
using SOLLAVO.Core.Linq;
using SOLLAVO.Core.Security.BusinessObjects;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Dynamic.Core;
using System.Linq.Expressions;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using System.Web;
using SOLLAVO.Core.Data.Entity;

namespace SOLLAVO.Core.Linq
{
    public class Utils
    {
       /// <summary>
       /// Returns a new empty list on every call; the query argument is not read.
       /// </summary>
       public static List<GroupQuery> ExtractGroups(string query)
        {
            return new List<GroupQuery>();
        }

        public static string GetQuery(string query, bool allSelected, string selected, string propertyKeyName)
        {
            string lQuery = query;

            if (!allSelected && !String.IsNullOrEmpty(selected))
            {
                if (selected.Split(char.Parse("|")).Count() > 0)
                {
                    lQuery = "@0.Contains(" + propertyKeyName + ")";
                }

            }
            else if (!allSelected && String.IsNullOrEmpty(selected))
            {

                lQuery = "@0.Contains(" + propertyKeyName + ")";
                //none selected
            }
            else if (allSelected && String.IsNullOrEmpty(selected))
            {
                lQuery = "@0.Contains(" + propertyKeyName + ")";
                //all selected
            }
            else if (allSelected && !String.IsNullOrEmpty(selected))
            {
                if (selected.Split(char.Parse("|")).Count() > 0)
                {
                    //all selected

                    StringBuilder lStringBuilder = new StringBuilder();
                    lStringBuilder.Append(query);

                    // The " And " joiner is added only after an existing query, so an empty query
                    // yields just the exclusion clause. Query must not be null here because its
                    // Length is read.
                    if (query.Length > 0)
                    {
                        lStringBuilder.Append(" And ");
                    }
                    // In the all-selected case the clause keeps only rows whose key is not in @0.
                    lStringBuilder.Append(" @0.Contains(" + propertyKeyName + ") == false ");

                    lQuery = lStringBuilder.ToString();


                }
            }
            else if (allSelected && String.IsNullOrEmpty(selected))
            {
                lQuery = "@0.Contains(" + propertyKeyName + ")";
                //all selected
            }

            return lQuery;
        }

        public static string GetQuery(string query, bool allSelected, string selected, params string[] propertyKeyNames )
        {
            StringBuilder lStringBuilder = new StringBuilder();
            int counter = 0;
            foreach (string propertyKeyName in propertyKeyNames)
            {
                if (lStringBuilder.Length > 0)
                {
                    lStringBuilder.Append(" AND ");
                }

                if (!allSelected && !String.IsNullOrEmpty(selected))
                {
                    if (selected.Split(char.Parse(",")).Count() > 0)
                    {
                        lStringBuilder.Append("@" + counter.ToString() + ".Contains(outerIt." + propertyKeyName + ")");
                    }

                }
                else if (!allSelected && String.IsNullOrEmpty(selected))
                {
                    //none selected
                }
                else if (allSelected && String.IsNullOrEmpty(selected))
                {
                    //all selected
                }
                else if (allSelected && !String.IsNullOrEmpty(selected))
                {
                    if (selected.Split(char.Parse(",")).Count() > 0)
                    {
                        //all selected

                        StringBuilder lInternalQueryStringBuilder = new StringBuilder();
                        // The whole query is repeated for each key, so with two keys it appears
                        // twice in the result.
                        lInternalQueryStringBuilder.Append(query);

                        if (query.Length > 0)
                        {
                            lInternalQueryStringBuilder.Append(" And ");
                        }
                        lInternalQueryStringBuilder.Append(" @" + counter.ToString() + ".Contains(outerIt." + propertyKeyName + ") == false ");

                        lStringBuilder.Append(lInternalQueryStringBuilder.ToString());
                    }
                }
                // Incremented for every key whatever branch ran, so the parameter index always
                // matches the key's position.
                counter++;
            }


            return lStringBuilder.ToString();
        }

        /// <summary>
        /// Replaces each token "days-kind-p|l-hh[:mm]" with a DateTime(y,m,d,h,min,0) literal
        /// worked out from the current UTC time. crdndays, crdldays and crdtoday start from
        /// midnight today, and crdnow starts from this moment. Example: "2-crdldays-l-08:15" gives
        /// midnight two days ago plus 8h15m, that is DateTime(y,m,d,8,15,0). Text without "crd" is
        /// returned unchanged.
        /// </summary>
        public static string ReplaceCustomDateFilters(string filter)
        {
            if (filter.Contains("crd"))
            {
                //(crdndays-crdldays-crdtoday-crdnow)-(p-l)-((2digits|1digit):)*

                string lRegex = @"\d*-(crdndays|crdldays|crdtoday|crdnow)-(p|l)-(((\d{2})|(\d{1})):?)*";

                StringBuilder lStringBuilder = new StringBuilder();


                Regex lRegexObj = new Regex(lRegex);

                if (lRegexObj.Matches(filter).Count > 0)
                {
                    // A Match keeps the original string, so NextMatch walks the original text even
                    // while filter is rewritten inside the loop.
                    Match lRegexObjectMatch = lRegexObj.Match(filter);
                    int i = 1;
                    while (lRegexObjectMatch.Success)
                    {
                        string lReplacedItem = "";

                        string lRegexValue = lRegexObjectMatch.Value.ToString();

                        // No part of the pattern contains a hyphen, so the split always gives four
                        // parts: days, kind, direction and time.
                        string[] lVector = lRegexValue.Split(char.Parse("-"));

                        DateTime lDateTime = new DateTime();

                        int lDays = 0;
                        int lHours = 0;
                        int lMinutes = 0;

                        if (!String.IsNullOrEmpty(lVector[2]))
                        {
                            int.TryParse(lVector[0], out lDays);
                        }

                        // The time part may be empty, "h", "hh" or "hh:mm". Only the first two
                        // colon-separated numbers are read, and a failed parse leaves 0.
                        if (!String.IsNullOrEmpty(lVector[3]))
                        {
                            int.TryParse(lVector[3].Split(char.Parse(":"))[0], out lHours);
                            if (lVector[3].Contains(":"))
                            {
                                int.TryParse(lVector[3].Split(char.Parse(":"))[1], out lMinutes);
                            }
                        }


                        // The regex admits only the four crd kinds, and each of them sets this
                        // before .Value is read.
                        DateTime? lDateBase = null;

                        // crdtoday, crdndays and crdldays start from midnight of the current
                        // day; crdnow starts from the current time.
                        switch (lVector[1])
                        {
                            case "crdtoday":
                            case "crdndays":
                            case "crdldays":
                                lDateBase = new DateTime(DateTime.UtcNow.Year, DateTime.UtcNow.Month, DateTime.UtcNow.Day, 0, 0, 0);
                                break;

                            case "cdrstartyear":
                                lDateBase = new DateTime(DateTime.UtcNow.Year, 1, 1, lHours, lMinutes,0);
                                break;

                            case "cdrendyear":
                                lDateBase = new DateTime(DateTime.UtcNow.Year, 12, DateTime.DaysInMonth(DateTime.UtcNow.Year, 12), lHours, lMinutes, 59);
                                break;

                            case "cdrstartmonth":
                                lDateBase = new DateTime(DateTime.UtcNow.Year, DateTime.UtcNow.Month, 1, lHours, lMinutes,0);
                                break;

                            case "cdrendmonth":
                                lDateBase = new DateTime(DateTime.UtcNow.Year, DateTime.UtcNow.Month, DateTime.DaysInMonth(DateTime.UtcNow.Year, DateTime.UtcNow.Month), lHours, lMinutes, 59);
                                break;

                            case "cdrstartweek":
                                lDateBase = DateTime.UtcNow.AddDays((int)DateTime.UtcNow.DayOfWeek * -1 );

                                break;

                            case "cdrendweek":
                                lDateBase = DateTime.UtcNow.AddDays(((int)DateTime.UtcNow.DayOfWeek - 7));
                                break;

                            case "cdrjustnow":
                            case "crdnow":
                                lDateBase = DateTime.UtcNow;
                                break;
                        }

                        // The direction applies only to days; hours and minutes are always added.
                        // So "1-crdnow-l-02" is now minus one day plus two hours.
                        if (lVector[2] == "p")
                        {
                            lDateTime = lDateBase.Value.AddDays(lDays).AddHours(lHours).AddMinutes(lMinutes);
                        }
                        else
                        {
                            lDateTime = lDateBase.Value.AddDays(-lDays).AddHours(lHours).AddMinutes(lMinutes);
                        }

                        // Seconds are always written as 0, so crdnow results are cut to the
                        // minute.
                        lReplacedItem = String.Format("DateTime({0},{1},{2},{3},{4},0)", lDateTime.Year, lDateTime.Month, lDateTime.Day, lDateTime.Hour, lDateTime.Minute);



                        filter = filter.Replace(lRegexValue, lReplacedItem);
                        lRegexObjectMatch = lRegexObjectMatch.NextMatch();
                        i++;
                    }

                }
                return filter;
            }
            return filter;
        }

        /// <summary>
        /// Joins the names with '|' into a regex alternation and hands off to the string overload.
        /// An empty list returns an empty string and leaves query untouched.
        /// </summary>
        public static string ExtractSpecificProperties(List<string> properties, ref string query)
        {
            StringBuilder lReplacer = new StringBuilder();


            foreach (string property in properties)
            {
                if (lReplacer.Length > 0)
                {
                    lReplacer.Append("|");
                }
                lReplacer.Append(property);
            }

            return ExtractSpecificProperties(lReplacer.ToString(), ref query);

        }

        /// <summary>
        /// True when str contains any of the values as a case-sensitive ordinal substring; false
        /// for a null or empty str or an empty values array.
        /// </summary>
        public static bool ContainsAny(string str, params string[] values)
        {
            if (!string.IsNullOrEmpty(str) &&
                    values.Length > 0)
            {
                foreach (var value in values)
                    if (str.Contains(value))
                        return true;
            }

            return false;
        }

        /// <summary>
        /// Trims the text, then drops one leading "and" or "or", ignoring case, so a fragment cut
        /// from a larger expression can stand alone. Example: "and Id == 5" becomes " Id == 5",
        /// keeping the space.
        /// </summary>
        public static string CleanPartExpression(string query)
        {
            query = query.Trim();
            if (query.ToLower().StartsWith(" and"))
            {
                query = query.Substring(4, (query.Length - 4));
            }

            if (query.ToLower().StartsWith(" or"))
            {
                query = query.Substring(3, (query.Length - 3));
            }

            // The keyword is removed only when it ends the string or is followed by a character
            // that cannot continue an identifier, so "order > 1" and "Andrew" stay intact.
            if (query.ToLower().StartsWith("and") && (query.Length == 3 || !(char.IsLetterOrDigit(query[3]) || query[3] == '_')))
            {
                query = query.Substring(3, (query.Length - 3));
            }

            if (query.ToLower().StartsWith("or") && (query.Length == 2 || !(char.IsLetterOrDigit(query[2]) || query[2] == '_')))
            {
                query = query.Substring(2, (query.Length - 2));
            }

            return query;
        }

        /// <summary>
        /// Cuts every condition on one of the '|'-separated property names out of query and returns
        /// those conditions joined by spaces. Example: properties "Id" and query 'Name == "a" and
        /// Id == 5' give the match "and Id == 5", the result "Id == 5", and query 'Name == "a"'.
        /// The names are used as regex text.
        /// </summary>
        public static string ExtractSpecificProperties(string properties, ref string query)
        {
            if (String.IsNullOrEmpty(properties))
            {
                return String.Empty;
            }

            if(properties.Length > 0 && properties.StartsWith("|"))
            {
                properties.Insert(0, "([^.]|^)");
            }
            /*
             * @"(|And|and|or|Or|OR|AND)
             * (|\s|\()
             * (|\s|\()
             * 
             * ((MobilePhone|Id)\.(Count|Any|Max|Contains)\((\w+|"".*?"")\))
             * |((MobilePhone|Id)\s(<>|<|>|!=|!|==|=|<=|>=|)
             * \s(\w+|"".*?""))                
             * |((MobilePhone|Id)(<>|<|>|!=|!|==|=|<=|>=|)(|\s+)("".*""|\W+.*)))
             * 
             * ((|\s|\))(\s+\))|\))?"
             */
            string lRegex = String.Format(@"(|And|and|or|Or|OR|AND)" +
                    @"(|\s|\()" +
                    @"(|\s|\()" +
                    @"((({0})\.(Count|Any|Max|Contains)\((\w+|"".*?"")\))" +
                    @"|(({0})\s(<>|<|>|!=|!|==|=|<=|>=|)\s(\w+|"".*?""))" +
                    @"|(({0})(<>|<|>|!=|!|==|=|<=|>=|)(|\s+)("".*""|\W+.*)))" +
                    @"((|\s|\))(\s+\))|\))?", properties.Replace("|", @"|([^.]|^)"));


            StringBuilder lStringBuilder = new StringBuilder();

            // The pattern matches an optional And/Or in any of the listed casings, up to two
            // spaces or "(" and one of three forms: Name.Count/Any/Max/Contains(word or quoted
            // text); Name op value; or Name op followed by quoted text or by non-word characters
            // and the rest of the string. Optional closing parentheses may follow. Each name after
            // the first is preceded by ([^.]|^), so it cannot match just after a dot.
            Regex lRegexObj = new Regex(lRegex);

            string lReplacedText = "";

            // ContainsAny is a cheap substring check before the regex runs. When it fails, query
            // still gets the cleanup below.
            if (ContainsAny(query, properties.Split(char.Parse("|"))) && lRegexObj.Matches(query).Count > 0)
            {
                Match lRegexObjectMatch = lRegexObj.Match(query);
                int i = 1;
                while (lRegexObjectMatch.Success)
                {
                    lReplacedText = lRegexObjectMatch.Value.ToString();
                    // Only the first fragment loses its leading conjunction, so two matches join
                    // as, for example, "Id == 5 and Id == 6".
                    if (i == 1)
                    {
                        lReplacedText = CleanPartExpression(lReplacedText);
                    }
                    lReplacedText = lReplacedText.TrimStart(char.Parse(" ")).TrimEnd(char.Parse(" "));
                    if (lStringBuilder.Length > 0)
                    {
                        lStringBuilder.Append(" ");
                    }

                    lStringBuilder.Append(lReplacedText);

                    // Removes every occurrence of the raw match text, including any conjunction
                    // and parentheses it captured.
                    query = query.Replace(lRegexObjectMatch.Value.ToString(), "");
                    lRegexObjectMatch = lRegexObjectMatch.NextMatch();
                    i++;
                }
            }

            query = query.Replace(" ", " ");
            // A single pass collapses doubled spaces (a run of four becomes two), and the next
            // step strips any conjunction now at the front.
            query = query.Replace("  ", " ");
            query = CleanPartExpression(query);

            return lStringBuilder.ToString();
        }

        /// <summary>
        /// Builds a dotted include path by joining the Name of each collected property in list
        /// order. Example: Customer then Address give "Customer.Address"; no properties give an
        /// empty string.
        /// </summary>
        public static string IncludeToString<T>(Expression<Func<T, object>> path)
        {
            List<ExtendedPropertyInfo> relationalProperties = new List<ExtendedPropertyInfo>();
            EntityFrameworkHelper.CollectRelationalMembers(path, relationalProperties);

            StringBuilder lStringBuilder = new StringBuilder();
            String lConcat = "";
            foreach (ExtendedPropertyInfo p in relationalProperties)
            {
                lStringBuilder.Append(lConcat);
                lStringBuilder.Append(p.PropertyInfo.Name);
                lConcat = ".";
            }
            return lStringBuilder.ToString();
        }
    }
}
