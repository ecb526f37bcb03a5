/*
 * Measures how much data and activity each company generates in an application module and turns it
 * into stored totals, daily history and invoices. CalculateSpace writes an estimated size into the
 * Bytes property of the items of each business object. CalculateTotals sums those sizes and item
 * counts into per-object rows (secCompAppBizObject) and then into the company's module row
 * (secCompanyModule), plus rows for several core security objects. CalculateHistory builds one
 * secCompAppHistory row per day with created, updated, deleted and byte counts and running byte
 * sums, and reads GetUsedSpace for the current day. CalculateCost creates monthly secInvoice
 * periods and prices their detail lines from that history. Query settings such as paging,
 * ordering, deleted rows and company scope travel in contextRequest.CustomQuery, which later steps
 * overwrite.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Text;
using SOLLAVO.Core.Entities;
using SOLLAVO.Core.My;
using SOLLAVO.Core.Security.BR;
using SOLLAVO.Core.Security.BusinessObjects;
using LinqKit;

namespace SOLLAVO.Core.Statics
{
    /// <summary>
    /// Almost every member is static. An instance is created only inside CalculateCost, where it
    /// carries CompanyModule and the cached concept lists from one invoice to the next.
    /// </summary>
    public class UseData
    {
        /// <summary>
        /// Reads the stored totals of the company's module row and returns four keys: "total" is a
        /// fixed 1 GB, "deleted" is TotalDeletedBytes, "used" is the module's TotalBytes plus the
        /// security module's TotalBytes, and "total-used" is used plus deleted. For example, module
        /// 500 bytes, security module 200, deleted 100 gives used 700 and total-used 800.
        /// </summary>
        public static Dictionary<string, double> GetUsedSpace(string appNameKey, ContextRequest contextRequest)
        {
            
            Dictionary<string, double> retVal = new Dictionary<string, double>();

            // The product is computed in int arithmetic as 1073741824, which is inside the Int32
            // range, and only then widened to double.
            double size1GB = 1 * 1024 * 1024 * 1024;
            
            secCompanyModulesBR companyModuleProxy = new secCompanyModulesBR(true);
            Guid guidCompany = contextRequest.Company.GuidCompany;
            // Only the first matching row is used; when the company has no row for this module key
            // the result is null and the else branch below fills in zeros.
            secCompanyModule companyModule =
                companyModuleProxy.GetBy(p => p.GuidCompany == guidCompany &&
                                               p.secModule.ModuleKey == appNameKey,
                        contextRequest)
                    .FirstOrDefault();

            secCompanyModule companySecurityModule = null;
            // When the requested module is the security module itself, its row is not looked up a
            // second time, so its bytes are not added twice to "used".
            if (appNameKey != "SOLLAVOCoreSecurity")
            {
                companySecurityModule = companyModuleProxy.GetBy(p => p.GuidCompany == guidCompany &&
                                                                       p.secModule.ModuleKey == "SOLLAVOCoreSecurity",
                        contextRequest)
                    .FirstOrDefault();
            }

            double deletedSpace = 0;
            double usedSpace = 0;
            if (companyModule != null)
            {
                retVal.Add("total", size1GB);

                // The security module's bytes are added only inside this branch, so they count
                // only when the app's own TotalBytes is set.
                if (companyModule.TotalBytes != null)
                {
                    usedSpace = companyModule.TotalBytes.Value;

                    if (companySecurityModule != null)
                    {
                        if (companySecurityModule.TotalBytes != null)
                        {
                            usedSpace += companySecurityModule.TotalBytes.Value;
                        }
                    }
                }

                // Deleted bytes come only from the app's module row; the security module's deleted
                // bytes are not added.
                if (companyModule.TotalDeletedBytes != null)
                {
                    deletedSpace = companyModule.TotalDeletedBytes.Value;
                }

                retVal.Add("deleted", deletedSpace);
                retVal.Add("used", usedSpace);
                retVal.Add("total-used", usedSpace + deletedSpace);
            }
            else
            {
                // The keys match the branch above, all zero except "total". Callers that index
                // "total-used" directly, such as CalculateHistory, therefore do not get a
                // KeyNotFoundException when no module row exists.
                retVal.Add("total", size1GB);
                retVal.Add("deleted", deletedSpace);
                retVal.Add("used", usedSpace);
                retVal.Add("total-used", usedSpace + deletedSpace);
            }

            return retVal;
        }

        public static double GetDeletedSpace(string appNameKey, ContextRequest contextRequest)
        {
            Dictionary<string, int> retVal = new Dictionary<string, int>();

            Guid guidCompany = contextRequest.Company.GuidCompany;
            
            // Builds a dynamic query string in which "it" is the queried row and Guid("...") is a
            // Guid literal. It selects the per-object rows that belong to the company's row for
            // the given module key, and appNameKey is placed inside double quotes as given.
            string query = "it.secCompanyModule.GuidCompany == Guid(\"" + guidCompany.ToString() + "\")" + 
                           " && it.secCompanyModule.secModule.ModuleKey == \"" + appNameKey + "\"";
            
            secCompAppBizObjectsBR.Instance.GetFromOperation("sum", query, null, "TotalBytes", contextRequest);
            
            return 0;
        }

        /// <summary>
        /// Counts the secCompAppBizObject rows (one tracking row per business object) that belong
        /// to this company and module, using the same filter shape as GetDeletedSpace. The result
        /// is returned under the key "total".
        /// </summary>
        public static Dictionary<string, int>GetTotalItems(string appNameKey, ContextRequest contextRequest)
        {
            Dictionary<string, int> retVal = new Dictionary<string, int>();

            Guid guidCompany = contextRequest.Company.GuidCompany;
            int totalItems = 0;
            
            string query = "it.secCompanyModule.GuidCompany == Guid(\"" + guidCompany.ToString() + "\")" + 
                           " && it.secCompanyModule.secModule.ModuleKey == \"" + appNameKey + "\"";
            
            totalItems = secCompAppBizObjectsBR.Instance.GetCount(query, contextRequest);
            
            retVal.Add("total", totalItems);

            return retVal;
        }

        /// <summary>
        /// For the security module the predicate is p =&gt; true, which adds no company or sender
        /// condition of its own. For any other module only messages whose FromCompany is the
        /// current company are counted. The count is returned under "total".
        /// </summary>
        public static Dictionary<string, int> GetTotalMessages(string appNameKey, ContextRequest contextRequest)
        {
            Dictionary<string, int> retVal = new Dictionary<string, int>();

            Guid guidCompany = contextRequest.Company.GuidCompany;
            int totalMessages = 0;

            if (appNameKey == "SOLLAVOCoreSecurity")
            {
                totalMessages = secMessagesBR.Instance.GetCount(p => true, contextRequest);
            }
            else
            {
                totalMessages = secMessagesBR.Instance.GetCount(p => p.FromCompany == guidCompany, contextRequest);
            }

            retVal.Add("total", totalMessages );

            return retVal;
        }

        /// <summary>
        /// Estimates the stored size of one item. It first nulls its relation properties and then
        /// serializes it to JSON. The result is (UTF-8 byte length + number of digits of that
        /// length + 36 per nulled relation) × 3. For example, a 200-byte JSON text with 2 relations
        /// gives (200 + 3 + 72) × 3 = 825.
        /// </summary>
        public static int? GetBytes(object obj)
        {
            int? retVal = null;
            // The stream holds only the serialized bytes, so stream.Length equals
            // serialized.Length.
            using (Stream stream = new MemoryStream())
            {
                int matches = 0;
                // MinimizeObject works on the same instance, so the caller's item keeps its
                // relation properties set to null after this call.
                obj = MinimizeObject(obj, out matches);
                // BinaryFormatter is gone from .NET 9 on: the record is measured in its JSON form.
                byte[] serialized = Encoding.UTF8.GetBytes(Newtonsoft.Json.JsonConvert.SerializeObject(obj, new Newtonsoft.Json.JsonSerializerSettings() { ReferenceLoopHandling = Newtonsoft.Json.ReferenceLoopHandling.Ignore }));
                // ReferenceLoopHandling.Ignore makes Json.NET skip a property that would point
                // back to an object already being serialized instead of throwing on the loop.
                stream.Write(serialized, 0, serialized.Length);

                // Convert.ToInt32 throws an OverflowException if the stream length is larger than
                // Int32.MaxValue. For a 200-byte stream, Encoding.ASCII.GetByteCount("200") adds
                // 3.
                retVal = (Convert.ToInt32(stream.Length) + 
                    Encoding.ASCII.GetByteCount(stream.Length.ToString()) +
                    (((matches * 36))))*3;
            }
            return retVal;
        }

        /// <summary>
        /// Lists the types treated as scalar values. Nullable forms such as int? or DateTime? are
        /// not in the list, so such properties go on to Utils.IsMemberRelation in MinimizeObject,
        /// and that call decides whether they are relations.
        /// </summary>
        private static bool IsPrimitive(Type t)
        {
            return (new[] {typeof(string), typeof(char), typeof(byte), typeof(sbyte), typeof(ushort), typeof(short),
                    typeof(uint), typeof(int), typeof(ulong), typeof(long), typeof(float), typeof(double), typeof(decimal),
                    typeof(DateTime), typeof(Guid)}).Contains(t);
        }

        /// <summary>
        /// Sets to null each public, writable property whose type is not in IsPrimitive's list,
        /// whose value is not null and that Utils.IsMemberRelation reports as a relation. It
        /// returns the same instance and reports in matchs how many properties it cleared. A null
        /// obj throws at GetType.
        /// </summary>
        public static object MinimizeObject(object obj, out int matchs)
        {
            PropertyInfo[] properties = obj.GetType().GetProperties();
            matchs = 0;

            foreach (var item in properties.Where(p => !IsPrimitive(p.PropertyType)))
            {
                // The && chain evaluates left to right, so GetValue runs only for properties
                // already reported as relations. A property that is already null is not counted.
                if (Utils.IsMemberRelation(item) && item.GetValue(obj) != null
                    && item.CanWrite)
                {
                    matchs++;

                    item.SetValue(obj, null);
                }
            }

            return obj;
        }

        public static void RefreshAll(string appNameKey, ContextRequest contextRequest)
        {

        }

        /// <summary>
        /// Feature concepts that have no module or belong to the invoiced module's key. The list is
        /// loaded on the first CalculateCostInvoice call of an instance and reused for the later
        /// invoices of the same CalculateCost run.
        /// </summary>
        private List<secFeatureConcept> AllConcepts {get; set;}

        /// <summary>
        /// The company's per-concept settings for the module, read here only for DiscountPrecent.
        /// It is loaded once per instance, like AllConcepts.
        /// </summary>
        public List<secCompAppFeature> CompanyConcepts { get; set; }
            

        /// <summary>
        /// CalculateCost must set this before any CalculateCostInvoice call, because the history
        /// query filters on its GuidCompanyModule.
        /// </summary>
        private secCompanyModule CompanyModule { get; set; }


        /// <summary>
        /// Prices one invoice. For the concept keys "space-db", "users", "use-app", "custom-roles"
        /// and "messages" it picks a concept, makes sure the invoice has a detail line for it, sets
        /// Qty, UnitPrice, Discount and Total, and then stores the lines in bulk and recomputes
        /// PreTotal, Taxes and Total on the invoice. A key with no concept produces no line.
        /// </summary>
        private void CalculateCostInvoice(secInvoice invoice, secModule moduleApp, ContextRequest contextRequest)
        {
            // The two numbers turn a unit price into a per-day rate as price × 12 / 365. For a
            // price of 30, that is about 0.9863 per day, and 31 days come to about 30.58.
            int hoursMonth = 12;
            int daysYear = 365;
            
            // Later lookups read secFeatureConcept.NameKey on every detail line, so that relation
            // has to come back with the details. This explains why the call passes p =>
            // p.secFeatureConcept.
            List<secInvoiceDetail> invoiceDetails = secInvoiceDetailsBR.Instance.GetBy(p => p.secInvoice.GuidInvoice == invoice.GuidInvoice, contextRequest,
                p => p.secFeatureConcept );

            if (CompanyConcepts == null)
            {
                CompanyConcepts = new secCompAppFeaturesBR(true).GetBy(p => p.GuidCompany == contextRequest.Company.GuidCompany && p.GuidModule == moduleApp.GuidModule, contextRequest);
            }

            if (AllConcepts == null)
            {
                AllConcepts = secFeatureConceptsBR.Instance.GetBy(p => p.secModule == null || p.secModule.ModuleKey == moduleApp.ModuleKey, contextRequest);
            }

            // History rows are taken from the half-open period [ServicesFrom, ServicesTo), so the
            // row dated on ServicesTo belongs to the next invoice.
            List<secCompAppHistory> history = secCompAppHistoriesBR.Instance.GetBy(p =>
                p.StatDate >= invoice.ServicesFrom && p.StatDate < invoice.ServicesTo && p.secCompanyModule.GuidCompanyModule == CompanyModule.GuidCompanyModule, contextRequest);

            DateTime nowCompany = Globalization.DateAndTime.GetLocalNow(Globalization.LocalContexts.Company, contextRequest);

            //calculate space
            secFeatureConcept conceptSpaceDB = null;
            // Concept choice, repeated for each key below: when more than one concept has the key,
            // the one tied to this module is preferred; otherwise, or if none is tied to it, the
            // first in the list is used. With a single match, that concept is used directly.
            var conceptsSpace = AllConcepts.Where(p => p.NameKey == "space-db").ToList();
            if(conceptsSpace.Count > 1)
            {
                conceptSpaceDB = conceptsSpace.FirstOrDefault(p => p.secModule != null && p.secModule.GuidModule == moduleApp.GuidModule);
            }
            
            if(conceptSpaceDB == null && conceptsSpace.Count > 0)
            {
                conceptSpaceDB = conceptsSpace[0];
            }

            if(conceptSpaceDB != null)
            {
                //Add concept to Space the user is using
                var invDetSpaceUsed = invoiceDetails.FirstOrDefault(p => p.secFeatureConcept.NameKey == "space-db");
                // A missing line is created right away and added to invoiceDetails, so the
                // UpdateBulk call at the end also writes its computed values.
                if(invDetSpaceUsed == null)
                {
                    invDetSpaceUsed = new secInvoiceDetail();
                    invDetSpaceUsed.secFeatureConcept = conceptSpaceDB;
                    invDetSpaceUsed.secInvoice = invoice;
                    invDetSpaceUsed = secInvoiceDetailsBR.Instance.Create(invDetSpaceUsed, contextRequest);
                    invoiceDetails.Add(invDetSpaceUsed);
                }

                // When any history row in the period has TotalNowGlobalBytes, the quantity is the
                // average of those snapshots; otherwise it is the sum of the daily TotalBytes.
                // Average and Sum over nullable values skip nulls. For example, 1 GB, null and 3
                // GB average to 2 GB.
                bool isTotalNowGlobalBytesCalculated = history.Count(p => p.TotalNowGlobalBytes != null) > 0;
                
                //buscar si hay global bytes uasndo TotalGlobalBytes
                //si no usar sum de TotalBytes

                double? sumGB = null;
                if(isTotalNowGlobalBytesCalculated)
                {
                    sumGB = history.Average(p => p.TotalNowGlobalBytes);

                }
                else
                {
                    sumGB = history.Sum(p => p.TotalBytes);
                }

                // Sum over nullable values gives 0 for an empty history, so the null guard here
                // catches only a null from Average.
                if(sumGB == null)
                {
                    sumGB = 0;
                }

                // The byte figure is converted with Utilities.Converter.ConvertSize to "GB" units
                // and becomes the decimal quantity.
                invDetSpaceUsed.Qty = Convert.ToDecimal(Utilities.Converter.ConvertSize(sumGB.Value, "GB"));
                invDetSpaceUsed.UnitPrice = conceptSpaceDB.Price;

                //Discount
                var companyFeatureSpaceDB = CompanyConcepts.FirstOrDefault(p => p.GuidFeatureConcept == conceptSpaceDB.GuidFeatureConcept);
                if(companyFeatureSpaceDB != null)
                {
                    // The discount is per unit: price × percent / 100, and UnitPrice becomes the
                    // net price. With a price of 10 and 25 percent, Discount is 2.5 and UnitPrice
                    // 7.5. When no percentage is set, Discount is not assigned here, so the line
                    // keeps the Discount it already held.
                    if(companyFeatureSpaceDB.DiscountPrecent != null)
                    {
                        //si quiero 50% de decuento, equivale a  (price*50) / 100)
                        invDetSpaceUsed.Discount = conceptSpaceDB.Price * (companyFeatureSpaceDB.DiscountPrecent / 100);
                        invDetSpaceUsed.UnitPrice = conceptSpaceDB.Price - invDetSpaceUsed.Discount;
                    }    
                }

                // For example, 2.5 GB at a net 7.5 per GB gives a Total of 18.75. Decimal?
                // arithmetic gives null if either operand is null.
                invDetSpaceUsed.Total = invDetSpaceUsed.UnitPrice * invDetSpaceUsed.Qty;
            }

            var guidCompany = contextRequest.Company.GuidCompany;

            //calculate users
            secFeatureConcept conceptUsers = null;
            var conceptsUsers = AllConcepts.Where(p => p.NameKey == "users").ToList();
            if(conceptsUsers.Count > 1)
            {
                conceptUsers = conceptsUsers.FirstOrDefault(p => p.secModule != null && p.secModule.GuidModule == moduleApp.GuidModule);
            }
            
            if(conceptUsers == null && conceptsUsers.Count > 0)
            {
                conceptUsers = conceptsUsers[0];
            }

            if(conceptUsers != null)
            {
                var invDetUsers = invoiceDetails.FirstOrDefault(p => p.secFeatureConcept.NameKey == "users");

                if(invDetUsers == null)
                {
                    invDetUsers = new secInvoiceDetail();
                    invDetUsers.secFeatureConcept = conceptUsers;
                    invDetUsers.secInvoice = invoice;
                    invDetUsers = secInvoiceDetailsBR.Instance.Create(invDetUsers, contextRequest);
                    invoiceDetails.Add(invDetUsers);
                }

                // Quantity is the number of user-company links for this company and module, priced
                // at the full unit price with no per-day proration.
                int usersQty = secUserCompaniesBR.Instance.GetCount(p=> p.secCompany.GuidCompany == guidCompany && p.secModule.GuidModule == moduleApp.GuidModule, contextRequest);
                
                
                invDetUsers.UnitPrice = conceptUsers.Price;

                //Discount
                var companyFeatureUsers = CompanyConcepts.FirstOrDefault(p => p.GuidFeatureConcept == conceptUsers.GuidFeatureConcept);
                if(companyFeatureUsers != null)
                {
                    if(companyFeatureUsers.DiscountPrecent != null)
                    {
                        //si quiero 50% de decuento, equivale a  (price*50) / 100)
                        invDetUsers.Discount = conceptUsers.Price * (companyFeatureUsers.DiscountPrecent / 100);
                        invDetUsers.UnitPrice = conceptUsers.Price - invDetUsers.Discount;
                    }
                }

                invDetUsers.Qty = usersQty;

                invDetUsers.Total = invDetUsers.UnitPrice * invDetUsers.Qty;
            }
            
            
            int daysUsed = 0;

            // If the period is still running, days are counted from ServicesFrom to the company's
            // current time; otherwise the full period length is used. TimeSpan.Days drops partial
            // days, so 1 March to 1 April gives 31. ServicesFrom and ServicesTo must be set, or
            // .Value throws.
            if(nowCompany < invoice.ServicesTo)
            {
                daysUsed = (nowCompany - invoice.ServicesFrom.Value).Days;
            }
            else
            {
                daysUsed = ((invoice.ServicesTo.Value) - invoice.ServicesFrom.Value).Days;
            }
            
            
            

            //calculate use of the App
            secFeatureConcept conceptUseApp = null;
            var conceptsUse = AllConcepts.Where(p => p.NameKey == "use-app").ToList();
            // The whole "use-app" block is skipped when no concept has that key. The inner
            // selection follows the same rule as for the other keys.
            if(conceptsUse.Count > 0)
            {
                if(conceptsUse.Count > 1)
                {
                    conceptUseApp = conceptsUse.FirstOrDefault(p => p.secModule != null && p.secModule.GuidModule == moduleApp.GuidModule);
                }
                
                if(conceptUseApp == null && conceptsUse.Count > 0)
                {
                    conceptUseApp = conceptsUse[0];
                }

                if(conceptUseApp != null)
                {
                    var invUseApp= invoiceDetails.FirstOrDefault(p => p.secFeatureConcept.NameKey == "use-app");

                    if(invUseApp == null)
                    {
                        invUseApp = new secInvoiceDetail();
                        invUseApp.secFeatureConcept = conceptUseApp;
                        invUseApp.secInvoice = invoice;
                        invUseApp = secInvoiceDetailsBR.Instance.Create(invUseApp, contextRequest);
                        invoiceDetails.Add(invUseApp);
                    }

                    invUseApp.UnitPrice = conceptUseApp.Price;
                    // Qty is the number of days used, and the Total below applies the per-day rate
                    // instead of the monthly price.
                    invUseApp.Qty = daysUsed;

                    //Discount
                    var companyFeatureApp = CompanyConcepts.FirstOrDefault(p => p.GuidFeatureConcept == conceptUseApp.GuidFeatureConcept);
                    if(companyFeatureApp != null)
                    {
                        if(companyFeatureApp.DiscountPrecent != null)
                        {
                            //si quiero 50% de decuento, equivale a  (price*50) / 100)
                            invUseApp.Discount = conceptUseApp.Price * (companyFeatureApp.DiscountPrecent / 100);
                            invUseApp.UnitPrice = conceptUseApp.Price - invUseApp.Discount;
                        }    
                    }

                    // Per-day rate from the monthly net unit price. For example, 15 × 12 / 365 ≈
                    // 0.4932, and for 10 days the Total is about 4.93.
                    decimal? pricePrBy30days = (invUseApp.UnitPrice * hoursMonth) / daysYear;
                    invUseApp.Total = (pricePrBy30days) * invUseApp.Qty;                    
                }
            }

            
            //calculate custom roles
            secFeatureConcept conceptCustomRole = null;
            var conceptsCustomRole = AllConcepts.Where(p => p.NameKey == "custom-roles").ToList();
            if(conceptsCustomRole.Count > 1)
            {
                conceptCustomRole = conceptsCustomRole.FirstOrDefault(p => p.secModule != null && p.secModule.GuidModule == moduleApp.GuidModule);
            }
            
            if(conceptCustomRole == null && conceptsCustomRole.Count > 0)
            {
                conceptCustomRole = conceptsCustomRole[0];
            }

            if(conceptCustomRole != null)
            {
                 Guid guidRoleModuleAdmin = Guid.Parse("{FD385E50-E344-4260-98D8-44E99BEF5CEC}");
            Guid guidRoleUserUnlimited = Guid.Parse("{218F3B32-0B62-42E4-B64E-ABC088824846}");
            Guid guidGlobalReadOnly = Guid.Parse("{B673302A-92AD-4380-B0A5-3CB5B909994F}");
                // Counts the company's own roles, leaving out the three roles with the fixed
                // identifiers above.
                int cstRolesCount = secRolesBR.Instance.GetCount(p=> p.GuidRole != guidRoleModuleAdmin 
                                            && p.GuidRole != guidRoleUserUnlimited
                                            && p.GuidRole != guidGlobalReadOnly
                                            && p.OwnerCompany == guidCompany
                                            , contextRequest);
                
                var invDetCustomRole= invoiceDetails.FirstOrDefault(p => p.secFeatureConcept.NameKey == "custom-roles");

                if(invDetCustomRole == null)
                {
                    invDetCustomRole = new secInvoiceDetail();
                    invDetCustomRole.secFeatureConcept = conceptCustomRole;
                    invDetCustomRole.secInvoice = invoice;
                    invDetCustomRole = secInvoiceDetailsBR.Instance.Create(invDetCustomRole, contextRequest);
                    invoiceDetails.Add(invDetCustomRole);
                }

                // Custom roles are billed by days used at the per-day rate, like "use-app".
                invDetCustomRole.Qty = daysUsed;
                invDetCustomRole.UnitPrice = conceptCustomRole.Price;

                //Discount
                var companyFeatureCustomRole = CompanyConcepts.FirstOrDefault(p => p.GuidFeatureConcept == conceptCustomRole.GuidFeatureConcept);
                if(companyFeatureCustomRole != null)
                {
                    if(companyFeatureCustomRole.DiscountPrecent != null)
                    {
                        //si quiero 50% de decuento, equivale a  (price*50) / 100)
                        invDetCustomRole.Discount = conceptCustomRole.Price * (companyFeatureCustomRole.DiscountPrecent / 100);
                        invDetCustomRole.UnitPrice = conceptCustomRole.Price - invDetCustomRole.Discount;
                    }    
                }

                decimal? pricePrBy30days = (invDetCustomRole.UnitPrice * hoursMonth) / daysYear;
                invDetCustomRole.Total = (pricePrBy30days) * invDetCustomRole.Qty;
            }

            //calculate messages
            secFeatureConcept conceptMessages = null;
            var conceptsMessages = AllConcepts.Where(p => p.NameKey == "messages").ToList();
            if(conceptsMessages.Count > 1)
            {
                conceptMessages = conceptsMessages.FirstOrDefault(p => p.secModule != null && p.secModule.GuidModule == moduleApp.GuidModule);
            }
            
            if(conceptMessages == null && conceptsMessages.Count > 0)
            {
                conceptMessages = conceptsMessages[0];
            }

            if(conceptMessages != null)
            {
                var invDetMessages= invoiceDetails.FirstOrDefault(p => p.secFeatureConcept.NameKey == "messages");

                if(invDetMessages == null)
                {
                    invDetMessages = new secInvoiceDetail();
                    invDetMessages.secFeatureConcept = conceptMessages;
                    invDetMessages.secInvoice = invoice;
                    invDetMessages = secInvoiceDetailsBR.Instance.Create(invDetMessages, contextRequest);
                    invoiceDetails.Add(invDetMessages);
                }

                // Messages are billed by the sum of the daily TotalMessages in the period; null
                // days are skipped and an empty period gives 0.
                int? toalMessagesSent = history.Sum(p => p.TotalMessages);

                invDetMessages.Qty = Convert.ToDecimal(toalMessagesSent);
                invDetMessages.UnitPrice = conceptMessages.Price;

                //Discount
                var companyFeatureMessages = CompanyConcepts.FirstOrDefault(p => p.GuidFeatureConcept == conceptMessages.GuidFeatureConcept);
                if(companyFeatureMessages != null)
                {
                    if(companyFeatureMessages.DiscountPrecent != null)
                    {
                        //si quiero 50% de decuento, equivale a  (price*50) / 100)
                        invDetMessages.Discount = conceptMessages.Price * (companyFeatureMessages.DiscountPrecent / 100);
                        invDetMessages.UnitPrice = conceptMessages.Price - invDetMessages.Discount;
                    }
                }

                invDetMessages.Total = invDetMessages.UnitPrice * invDetMessages.Qty;

            }

            // Writes only the listed columns for all detail lines, including those created during
            // this call.
            secInvoiceDetailsBR.Instance.UpdateBulk(invoiceDetails, "Qty", "Total", secInvoiceDetail.PropertyNames.Discount, secInvoiceDetail.PropertyNames.DiscountPercent, secInvoiceDetail.PropertyNames.UnitPrice);

            //  sumar precios unitarios de invoiceDetail y poner el cálculo en el invoice
            invoice.PreTotal = invoiceDetails.Sum(p => p.Total);
            // Tax is a flat 16 percent of PreTotal: a PreTotal of 100 gives Taxes 16 and a Total
            // of 116.
            invoice.Taxes = invoice.PreTotal * 0.16m;
            invoice.Total = invoice.PreTotal + invoice.Taxes;

            secInvoicesBR.Instance.UpdateAgile(invoice, "Total", secInvoice.PropertyNames.TotalDiscount, secInvoice.PropertyNames.Taxes, secInvoice.PropertyNames.PreTotal);
        }

     
        /// <summary>
        /// Creates and prices the monthly invoices of a module for the current company. The start
        /// date is the company module's StartDate, or the StatDate of its earliest history row with
        /// bytes, which is then saved as StartDate. Nothing happens when no start date exists or it
        /// is more than five years old. Periods continue from the last calculated invoice, and
        /// every invoice not yet marked Calculated is priced again.
        /// </summary>
        public static void CalculateCost(string appNameKey, ContextRequest contextRequest)
        {
            Guid guidCompany = contextRequest.Company.GuidCompany;

            secModule moduleApp = Cache.Caching.SystemObjects.GetModuleByKey(appNameKey, contextRequest);

            secCompanyModule companyAppModule = new secCompanyModulesBR(true).GetBy(p=> p.secModule.ModuleKey == appNameKey && p.secCompany.GuidCompany == guidCompany, contextRequest)
                .FirstOrDefault();
            
            DateTime? dateStart = null;
            if (companyAppModule != null)
            {
                if(companyAppModule.StartDate != null)
                {
                    dateStart = companyAppModule.StartDate;
                }
                else
                {
                    // Page 1 with a page size of 1, ordered by StatDate ascending, makes the GetBy
                    // below return only the earliest qualifying history row.
                    contextRequest.CustomQuery = new CustomQuery();
                    contextRequest.CustomQuery.OrderBy = secCompAppHistory.PropertyNames.StatDate;
                    contextRequest.CustomQuery.SortDirection = Data.SortDirection.Ascending;
                    contextRequest.CustomQuery.Page = 1;
                    contextRequest.CustomQuery.PageSize = 1;

                    secCompAppHistory history = secCompAppHistoriesBR.Instance.GetBy(p => p.secCompanyModule.GuidCompanyModule == companyAppModule.GuidCompanyModule
                     && p.TotalBytes != null, contextRequest).FirstOrDefault();

                    if (history != null)
                    {
                        companyAppModule.StartDate = history.StatDate;

                        secCompanyModulesBR.Instance.UpdateAgile(companyAppModule, secCompanyModule.PropertyNames.StartDate);
                    }
                }

                dateStart = companyAppModule.StartDate;
            }
            

            // The five-year check is made against UtcNow, while the periods below are compared
            // with the company's local time.
            if(dateStart != null && dateStart > DateTime.UtcNow.AddYears(-5))
            {
                DateTime nowCompany = Globalization.DateAndTime.GetLocalNow(Globalization.LocalContexts.Company, contextRequest);

                int dayPeriod = dateStart.Value.Day;

                List<secInvoice> invoices = secInvoicesBR.Instance.GetBy(p => 
                    (p.Calculated == false || p.Calculated == null)
                    && p.secModule.GuidModule == moduleApp.GuidModule 
                    && p.secCompany.GuidCompany == guidCompany, contextRequest);

                // Sorting by ServicesFrom descending with a page size of 1 returns the latest
                // invoice already marked Calculated.
                contextRequest.CustomQuery = new CustomQuery();
                contextRequest.CustomQuery.Page = 1;
                contextRequest.CustomQuery.PageSize = 1;
                contextRequest.CustomQuery.OrderBy = secInvoice.PropertyNames.ServicesFrom;
                contextRequest.CustomQuery.SortDirection = Data.SortDirection.Descending;

                secInvoice lastCalculatedInvoice = secInvoicesBR.Instance.GetBy(p => p.Calculated == true 
                && p.secModule.GuidModule == moduleApp.GuidModule
                    && p.secCompany.GuidCompany == guidCompany,
                contextRequest).FirstOrDefault();

                if(lastCalculatedInvoice != null)
                {
                    // New periods start where the last calculated invoice ended, so periods
                    // already calculated are not created again.
                    dateStart = lastCalculatedInvoice.ServicesTo;
                }


                // Only the Months component of the difference drives the loop, and i runs from 0
                // to that value inclusive. When Months is 3, four periods are produced, starting
                // at dateStart and at 1, 2 and 3 months after it.
                var difMonths = Utilities.DateTimeSpan.CompareDates(dateStart.Value, nowCompany);
                
                int countMonths = difMonths.Months;

                //Create the periods for current year
                for(int i = 0; i <= countMonths; i++)
                {
                    DateTime startDateCurrent = dateStart.Value;
                    if(i > 0)
                    {
                        // Each period start is offset from the same dateStart rather than from the
                        // previous period. AddMonths clamps the day, so 31 January plus one month
                        // becomes the last day of February.
                        startDateCurrent = startDateCurrent.AddMonths(i); 
                    }

                    DateTime toDateCurrent = startDateCurrent.AddMonths(1);

                    //checar si existe la factura antes
                    secInvoice existsInvoice = invoices.FirstOrDefault(p => p.ServicesFrom == startDateCurrent);
                    

                    if(existsInvoice == null)
                    {
                        existsInvoice = new secInvoice();
                        existsInvoice.secCompany = contextRequest.Company;
                        existsInvoice.secModule = moduleApp;
                        existsInvoice.secCompanyModule = companyAppModule;
                        existsInvoice.ServicesFrom = startDateCurrent;
                        existsInvoice.ServicesTo = toDateCurrent;
                        
                        existsInvoice = secInvoicesBR.Instance.Create(existsInvoice, contextRequest);
                        invoices.Add(existsInvoice);
                    }
                }

                //Calculate cost of current year
                var metodos = new UseData();
                metodos.CompanyModule = companyAppModule;
                foreach(var invoice in invoices)
                {
                    metodos.CalculateCostInvoice(invoice, moduleApp, contextRequest);
                }
            }
        }

        /// <summary>
        /// Returns the company's row for the module, creating it when absent. The new row refers to
        /// the company and module through objects that carry only their Guid.
        /// </summary>
        private static secCompanyModule GetCompanyModule(Guid guidCompany, Guid guidAppModule, ContextRequest contextRequest)
        {
            secCompanyModule  companyModule = secCompanyModulesBR.Instance.GetBy(p=> p.GuidCompany == guidCompany 
            && p.GuidModule == guidAppModule, contextRequest).FirstOrDefault();

            if(companyModule == null)
            {
                companyModule = new secCompanyModule();
                
                companyModule.secCompany =new secCompany(){GuidCompany = guidCompany};
                companyModule.secModule = new secModule(){GuidModule = guidAppModule};


                companyModule = secCompanyModulesBR.Instance.Create(companyModule, contextRequest);
            }

            return companyModule;
        }
        
        /// <summary>
        /// Recomputes item count, bytes, deleted count and deleted bytes of one business object for
        /// the current company. It stores them on comAppBizObj and persists TotalItems and
        /// TotalBytes when updateItem is true. businessObject.GuidModule must point to an enabled
        /// module; otherwise module stays null and the next line throws.
        /// </summary>
        public static void CalculateTotals(secBusinessObject businessObject, secCompAppBizObject comAppBizObj, List<secCompAppBizObject> comAppBizObjs,  bool updateItem, ContextRequest contextRequest)
        {
            secModule module = null;
            if (businessObject.GuidModule != null)
            {
                module = Cache.Caching.SystemObjects.GetModulesEnabled(contextRequest).FirstOrDefault(p => p.GuidModule == businessObject.GuidModule.Value);    
            }
            
            businessObject.secModule = module;

            // For the security module, queries below include all companies.
            bool isGlobal = module.ModuleKey == "SOLLAVOCoreSecurity";

            Guid guidsotesxCompany = Guid.Parse("{59A9D643-C110-4247-9490-693CFD223F99}");
            
            // isSosDEV is true for the security module whenever the current company is not the one
            // with the fixed Guid above. In that case the counters are zeroed and the method
            // returns before any query.
            bool isSosDEV = false;
            if(module.ModuleKey == "SOLLAVOCoreSecurity" &&
                contextRequest.Company.GuidCompany != guidsotesxCompany)
            {
                isSosDEV = true;
            }
 
            // Work is done only for objects without a Usemode, or with both a Usemode and a
            // UseModeQuery; any other object is left untouched.
            if (string.IsNullOrEmpty(businessObject.Usemode) || 
                (!string.IsNullOrEmpty(businessObject.Usemode) && !string.IsNullOrEmpty(businessObject.UseModeQuery)))
            {
                bool showAll = false;
                if (module.ModuleKey == "SOLLAVOCoreSecurity")
                {
                    showAll = true;
                }
                    // This if/else overwrites the value set just above, so showAll ends up true
                    // exactly when the company has no Parent.
                    if(contextRequest.Company.Parent != null )
                    {
                        showAll = false;
                    }
                    else
                    {
                        showAll = true;
                    }

                
                Guid guidCompany = contextRequest.Company.GuidCompany;

                string propNameCompany = Apps.Integration.GetPropertyNameCompany(businessObject.BusinessObjectKey,
                    businessObject.EntitySetName, businessObject.Usemode, module.ModuleNamespace, contextRequest);

                contextRequest.CustomQuery = new CustomQuery();
                contextRequest.CustomQuery.IncludeAllCompanies = isGlobal;

                contextRequest.CustomQuery.SelectedFields.Clear();
                contextRequest.CustomQuery.SpecificProperties.Clear();

                // A row passed in directly wins; otherwise the matching row is taken from the
                // preloaded list by GuidBusinessObject.
                if(comAppBizObj == null && comAppBizObjs != null)
                {
                    comAppBizObj = comAppBizObjs.FirstOrDefault(p=> p.GuidBusinessObject == businessObject.GuidBusinessObject);
                }


                // When no tracking row exists, one is created and added to comAppBizObjs so a
                // later bulk update includes it. In that case comAppBizObjs must not be null.
                if (comAppBizObj == null && !isSosDEV)
                {
                    comAppBizObj = new secCompAppBizObject();
                    comAppBizObj.secCompanyModule = GetCompanyModule(guidCompany, businessObject.GuidModule.Value, contextRequest);
                    comAppBizObj.secBusinessObject = businessObject;
                    comAppBizObj = secCompAppBizObjectsBR.Instance.Create(comAppBizObj, contextRequest);
                    comAppBizObjs.Add(comAppBizObj);
                }

                if (comAppBizObj != null)
                {
                    if(isSosDEV)
                    {
                        comAppBizObj.TotalBytes = 0;
                        comAppBizObj.TotalDeleted = 0;
                        comAppBizObj.TotalItems = 0;
                        
                        if(updateItem)
                        {
                            secCompAppBizObjectsBR.Instance.UpdateAgile(comAppBizObj, "TotalItems", "TotalBytes");
                        }

                        return;
                    }
                }

                if(isSosDEV)
                {
                    return;
                }

                // The non-short-circuit | evaluates both sides, which gives the same result as ||
                // for these plain booleans. Counting runs when the object has a company property
                // or showAll is true.
                if (!string.IsNullOrEmpty(propNameCompany) | showAll)
                {
                    // The filter is passed as an empty string rather than null.
                    if(businessObject.UseModeQuery == null)
                    {
                        businessObject.UseModeQuery = "";
                    }

                    contextRequest.CustomQuery = new CustomQuery();
                    contextRequest.CustomQuery.IncludeAllCompanies = isGlobal;
                    comAppBizObj.TotalItems = Apps.Integration.GetCountItemsFromApp(businessObject.BusinessObjectKey,
                    businessObject.EntitySetName, businessObject.secModule.ModuleNamespace, businessObject.UseModeQuery, contextRequest);

                    //busco sumatoria de bytes
                    contextRequest.CustomQuery = new CustomQuery();
                    contextRequest.CustomQuery.IncludeAllCompanies = isGlobal;
                    // The sum comes back as an object whose Bytes property is read by reflection.
                    // The (int) cast below unboxes it and throws an InvalidCastException if the
                    // boxed value is not exactly an int.
                    var total = Apps.Integration.GetFromOperation("sum", businessObject.BusinessObjectKey,
                    businessObject.EntitySetName, businessObject.secModule.ModuleNamespace, businessObject.UseModeQuery, "Bytes", contextRequest);

                    object bytes = null;
                    if (total != null)
                    {
                        bytes = total.GetType().GetProperty("Bytes").GetValue(total);    
                    }
                
                    if (bytes != null)
                    {
                        comAppBizObj.TotalBytes = (int) bytes;
                    }
                    else
                    {
                        comAppBizObj.TotalBytes = 0;
                    }

                    //get deleted registers
                    string propertyNameDeleted = Apps.Integration.GetPropertyNameDeleted(businessObject.BusinessObjectKey,
                    businessObject.EntitySetName, businessObject.Usemode, module.ModuleNamespace, contextRequest);


                    // Deleted rows are counted only for objects that have a deleted-flag property.
                    // The flag condition is appended to UseModeQuery on the business object
                    // itself, so it stays there for any later use of the same instance. For
                    // example, "Active = true" with a flag "IsDeleted" becomes "Active = true AND
                    // IsDeleted = true".
                    if (!string.IsNullOrEmpty(propertyNameDeleted))
                    {
                        contextRequest.CustomQuery = new CustomQuery();

                        if (!string.IsNullOrEmpty(businessObject.UseModeQuery))
                        {
                            businessObject.UseModeQuery = businessObject.UseModeQuery + " AND " + propertyNameDeleted + " = true";
                        }
                        else
                        {
                            businessObject.UseModeQuery = propertyNameDeleted + " = true";
                        }

                        
                        // IncludeDeleted is set so that rows carrying the deleted flag are
                        // returned by the count and the sum.
                        contextRequest.CustomQuery.IncludeDeleted = true;
                        contextRequest.CustomQuery.IncludeAllCompanies = isGlobal;
                        comAppBizObj.TotalDeleted = Apps.Integration.GetCountItemsFromApp(businessObject.BusinessObjectKey,
                        businessObject.EntitySetName, businessObject.secModule.ModuleNamespace, businessObject.UseModeQuery, contextRequest);

                        //busco sumatoria de bytes
                        contextRequest.CustomQuery = new CustomQuery();
                        contextRequest.CustomQuery.IncludeAllCompanies = isGlobal;
                        contextRequest.CustomQuery.IncludeDeleted = true;
                        var totalFilesDeleted = Apps.Integration.GetFromOperation("sum", businessObject.BusinessObjectKey,
                        businessObject.EntitySetName, businessObject.secModule.ModuleNamespace, businessObject.UseModeQuery, "Bytes", contextRequest);

                        bytes = null;
                        if (totalFilesDeleted != null)
                        {
                            bytes = totalFilesDeleted.GetType().GetProperty("Bytes").GetValue(totalFilesDeleted);    
                        }
                    
                        if (bytes != null)
                        {
                            comAppBizObj.TotalBytesDeleted = (int) bytes;
                        }
                        else
                        {
                            comAppBizObj.TotalBytesDeleted = 0;
                        }
                    }
                }
                else
                {
                    // Objects without a company property when showAll is false contribute nothing,
                    // so they are zeroed rather than counted across companies.
                    comAppBizObj.TotalItems = 0;
                    comAppBizObj.TotalBytes = 0;
                    comAppBizObj.TotalDeleted = 0;
                }

                // Only TotalItems and TotalBytes are written here. The deleted counters are
                // persisted by the bulk update in the appNameKey overload, which calls this method
                // with updateItem false.
                if(updateItem)
                {
                    secCompAppBizObjectsBR.Instance.UpdateAgile(comAppBizObj, "TotalItems", "TotalBytes");
                }
            }
        }

        /// <summary>
        /// Recomputes the company's totals for one module: per business object, then for the module
        /// row including child companies, and, for modules other than security, for the core
        /// security objects on the company's security module row.
        /// </summary>
        public static void CalculateTotals(string appNameKey, ContextRequest contextRequest)
        {
            bool isGlobal = false;
            if (appNameKey == "SOLLAVOCoreSecurity")
            {
                isGlobal = true;
            }
            
            Guid guidCompany = contextRequest.Company.GuidCompany;
            
            // module must be found among enabled modules, because module.GuidModule is read
            // further down.
            secModule module = Cache.Caching.SystemObjects.GetModulesEnabled(contextRequest).FirstOrDefault(p=> p.ModuleKey == appNameKey);

            //get business objects
            List<secBusinessObject> businessObjects = secBusinessObjectsBR.Instance.GetBy(p=> p.secModule.ModuleKey == appNameKey, contextRequest);

            
            List<secCompAppBizObject> comAppBizObjs = secCompAppBizObjectsBR.Instance.GetBy(p =>
                p.secBusinessObject.secModule.ModuleKey == appNameKey &&
                p.secCompanyModule.secCompany.GuidCompany == guidCompany, contextRequest);

            // Proxy and ReusableCatalog objects, objects without an EntitySetName and custom
            // objects are skipped.
            foreach (var bo in businessObjects.Where(p=> !p.BusinessObjectKey.Contains("Proxy") && !p.BusinessObjectKey.Contains("ReusableCatalog")
            && !string.IsNullOrEmpty(p.EntitySetName) &&
            !p.IsCustom))
            {
                // Exceptions are swallowed per object, so a failing object leaves its row with the
                // values it had and the loop continues with the next one.
                try
                {
                    CalculateTotals(bo, null, comAppBizObjs, false, contextRequest);    
                }
                catch (Exception)
                {
                    //filter or property that not exist
                }
            }

            // One bulk write persists all four counters for every tracking row in the list,
            // including rows created inside the loop.
            secCompAppBizObjectsBR.Instance.UpdateBulk(comAppBizObjs, "TotalItems", "TotalBytes",
                secCompAppBizObject.PropertyNames.TotalBytesDeleted, secCompAppBizObject.PropertyNames.TotalDeleted);


            contextRequest.CustomQuery = new CustomQuery();
            secCompanyModulesBR companyModuleProxy = new secCompanyModulesBR(true);
            
            secCompanyModule companyModule =
                companyModuleProxy.GetBy(p => p.secCompany.GuidCompany == guidCompany &&
                                               p.secModule.ModuleKey == appNameKey,
                        contextRequest)
                    .FirstOrDefault();

            contextRequest.CustomQuery = new CustomQuery();
            // Module rows of the same module that belong to companies whose parent is the current
            // company.
            List<secCompanyModule> companyModuleChildren = companyModuleProxy.GetBy(p =>
                    p.secCompany.CompanyParentGuid == guidCompany &&
                    p.secModule != null &&
                    p.secModule.GuidModule == module.GuidModule, contextRequest);

            contextRequest.CustomQuery = new CustomQuery();
            // Counts user-company links for this module that have both a user and a role; the
            // predicate itself has no company condition.
            int totalUserRoles = secUserCompaniesBR.Instance.GetCount(p=> p.secModule != null && p.secModule.GuidModule == module.GuidModule 
                                            && p.secUser != null && p.secRole != null, contextRequest);

            if (companyModule != null)
            {
                companyModule.TotalUserRoles = totalUserRoles;
                companyModule.TotalUsers = totalUserRoles;
                // Enumerable.Sum over nullable values skips nulls and returns 0 for an empty list.
                companyModule.TotalBytes = comAppBizObjs.Sum(p => p.TotalBytes);
                companyModule.TotalItems = comAppBizObjs.Sum(p => p.TotalItems);
                companyModule.TotalDeletedBytes = comAppBizObjs.Sum(p => p.TotalBytesDeleted);
                companyModule.TotalDeleted = comAppBizObjs.Sum(p => p.TotalDeleted);
                
                // The company's own count plus the stored TotalUserRoles of its children. For
                // example, 5 own and children with 3 and null give 8.
                int sumUserRoles = totalUserRoles;
                if (companyModuleChildren.Count > 0)
                {
                    int? totalUserRolesChildren = companyModuleChildren.Sum(p=>p.TotalUserRoles);
                    if(totalUserRolesChildren != null)
                    {
                        sumUserRoles += totalUserRolesChildren.Value;
                    }
                }
                
                companyModule.TotalUserRolesWithChildren = sumUserRoles;


                companyModule.CompanyChildren = companyModuleChildren.Count;

                int countChildrens = companyModuleChildren.Count;

                
                // Children's bytes plus the company's own. For example, children with 400 and 100
                // bytes and 1000 own bytes give a TotalBytesWithChildren of 1500.
                companyModule.ChildrenTotalBytes = companyModuleChildren.Sum(p=> p.TotalBytes);
                if(companyModule.ChildrenTotalBytes == null)
                {
                    companyModule.ChildrenTotalBytes = 0;
                }

                companyModule.TotalBytesWithChildren = companyModule.ChildrenTotalBytes + companyModule.TotalBytes;
                
                
                secCompanyModulesBR.Instance.UpdateAgile(companyModule, secCompanyModule.PropertyNames.TotalBytesWithChildren, 
                    secCompanyModule.PropertyNames.CompanyChildren, 
                    secCompanyModule.PropertyNames.ChildrenTotalBytes,
                    secCompanyModule.PropertyNames.TotalBytes, 
                    secCompanyModule.PropertyNames.TotalItems,
                    secCompanyModule.PropertyNames.TotalDeleted,
                    secCompanyModule.PropertyNames.TotalDeletedBytes,
                    secCompanyModule.PropertyNames.TotalUserRolesWithChildren,
                    secCompanyModule.PropertyNames.TotalUsers,
                    secCompanyModule.PropertyNames.TotalUserRoles);
            }


            //Tiene que ir en todos calcular en base a la appName y a las relaciones padre hijo
            if(appNameKey != "SOLLAVOCoreSecurity")
            {
                // The core security module is looked up among enabled modules, and its Guid is
                // needed for the company's security module row below.
                secModule moduleCore = Cache.Caching.SystemObjects.GetModulesEnabled(contextRequest).FirstOrDefault(p => p.ModuleKey == "SOLLAVOCoreSecurity");
                secCompanyModule companyEcosystem =
                companyModuleProxy.GetBy(p => p.secCompany.GuidCompany == guidCompany &&
                                               p.secModule.GuidModule == moduleCore.GuidModule,
                        contextRequest)
                    .FirstOrDefault();

                //si no existe module de ecosystem crearlo

                if(companyEcosystem == null)
                {
                    companyEcosystem = new secCompanyModule();
                    companyEcosystem.secCompany = contextRequest.Company;
                    companyEcosystem.secModule = moduleCore;
                    companyEcosystem = secCompanyModulesBR.Instance.Create(companyEcosystem, contextRequest);
                }

                // The same pattern repeats for eight core objects: find the object's tracking row
                // on the security module row or create it, then sum Bytes and count items with a
                // filter on that object's own company field, and store both only when the sum is
                // not null. When the sum is null, the stored values stay as they were.
                secCompAppBizObject eventLog = null;
                var compModuleBizObjectBR = new secCompAppBizObjectsBR(true);
                eventLog = compModuleBizObjectBR.GetBy(p=> p.secCompanyModule.GuidCompanyModule == companyEcosystem.GuidCompanyModule 
                                    && p.secBusinessObject.BusinessObjectKey == "secEventLog", contextRequest).FirstOrDefault();
                
                if(eventLog == null)
                {
                    eventLog = new secCompAppBizObject();
                    eventLog.secCompanyModule = companyEcosystem;
                    eventLog.secBusinessObject = secBusinessObjectsBR.Instance.GetBy(p=> p.BusinessObjectKey == "secEventLog" 
                        && p.secModule.GuidModule == moduleCore.GuidModule, contextRequest).FirstOrDefault();
                    
                    eventLog = secCompAppBizObjectsBR.Instance.Create(eventLog, contextRequest);    
                }


                // The filter uses the dynamic query syntax, with "it" as the row and Guid("...")
                // as a literal. The company field differs per object, so each block builds its own
                // filter.
                string filterEventLog = "it.GuidCompanyLog = Guid(\"" + contextRequest.Company.GuidCompany.ToString() + "\")";
                var eventLogSummary = secEventLogsBR.Instance.GetFromOperation("sum", filterEventLog, "", "Bytes", contextRequest);
                int eventLogItms = secEventLogsBR.Instance.GetCount(filterEventLog, contextRequest);
                if (eventLogSummary != null)
                {
                    eventLog.TotalBytes =  eventLogSummary.Bytes;
                    eventLog.TotalItems = eventLogItms;
                    
                    secCompAppBizObjectsBR.Instance.UpdateAgile(eventLog, secCompAppBizObject.PropertyNames.TotalBytes, secCompAppBizObject.PropertyNames.TotalItems);
                }


                secCompAppBizObject auditLog = null;

                var auditLogBR = new secCompAppBizObjectsBR(true);
                auditLog = auditLogBR.GetBy(p=> p.secCompanyModule.GuidCompanyModule == companyEcosystem.GuidCompanyModule 
                                    && p.secBusinessObject.BusinessObjectKey == "secAudit", contextRequest).FirstOrDefault();

                if(auditLog == null)
                {
                    auditLog = new secCompAppBizObject();
                    auditLog.secCompanyModule = companyEcosystem;
                    auditLog.secBusinessObject = secBusinessObjectsBR.Instance.GetBy(p=> p.BusinessObjectKey == "secAudit" 
                        && p.secModule.GuidModule == moduleCore.GuidModule, contextRequest).FirstOrDefault();
                    
                    auditLog = secCompAppBizObjectsBR.Instance.Create(auditLog, contextRequest);    
                }
                
                string filterAudit = "it.GuidCompany = Guid(\"" + contextRequest.Company.GuidCompany.ToString() + "\")" ;

                // From here on the same CustomQuery is reused with IncludeAllCompanies set to
                // true, so the company restriction for the remaining objects comes only from their
                // filter strings.
                contextRequest.CustomQuery.IncludeAllCompanies = true;
                
                var auditSummary = secAuditsBR.Instance.GetFromOperation("sum", filterAudit, "", "Bytes", contextRequest);
                int auditItems = secAuditsBR.Instance.GetCount(filterAudit, contextRequest);
                if (auditSummary != null)
                {
                    auditLog.TotalBytes =  auditSummary.Bytes;
                    auditLog.TotalItems = auditItems;
                    
                    secCompAppBizObjectsBR.Instance.UpdateAgile(auditLog, secCompAppBizObject.PropertyNames.TotalBytes, secCompAppBizObject.PropertyNames.TotalItems);
                }
                
                
                secCompAppBizObject messageLog = null;
                var messageLogBR = new secCompAppBizObjectsBR(true);
                messageLog = messageLogBR.GetBy(p=> p.secCompanyModule.GuidCompanyModule == companyEcosystem.GuidCompanyModule 
                                    && p.secBusinessObject.BusinessObjectKey == "secMessage", contextRequest).FirstOrDefault();

                if(messageLog == null)
                {
                    messageLog = new secCompAppBizObject();
                    messageLog.secCompanyModule = companyEcosystem;
                    messageLog.secBusinessObject = secBusinessObjectsBR.Instance.GetBy(p=> p.BusinessObjectKey == "secMessage" 
                        && p.secModule.GuidModule == moduleCore.GuidModule, contextRequest).FirstOrDefault();
                    
                    messageLog = secCompAppBizObjectsBR.Instance.Create(messageLog, contextRequest);    
                }
                
                string filterMessage = "it.FromCompany = Guid(\"" + contextRequest.Company.GuidCompany.ToString() + "\")" ;

                contextRequest.CustomQuery.IncludeAllCompanies = true;
                var messageLogSummary = secMessagesBR.Instance.GetFromOperation("sum", filterMessage, "", "Bytes", contextRequest);
                int messageItems = secMessagesBR.Instance.GetCount(filterMessage, contextRequest);
                if (messageLogSummary != null)
                {
                    messageLog.TotalBytes =  messageLogSummary.Bytes;
                    messageLog.TotalItems = messageItems;

                    secCompAppBizObjectsBR.Instance.UpdateAgile(messageLog, secCompAppBizObject.PropertyNames.TotalBytes, secCompAppBizObject.PropertyNames.TotalItems);
                }


                secCompAppBizObject userCompanyLog = null;
                var userCompanyLogBR = new secCompAppBizObjectsBR(true);
                userCompanyLog = userCompanyLogBR.GetBy(p=> p.secCompanyModule.GuidCompanyModule == companyEcosystem.GuidCompanyModule 
                                    && p.secBusinessObject.BusinessObjectKey == "secUserCompany", contextRequest).FirstOrDefault();

                if(userCompanyLog == null)
                {
                    userCompanyLog = new secCompAppBizObject();
                    userCompanyLog.secCompanyModule = companyEcosystem;
                    userCompanyLog.secBusinessObject = secBusinessObjectsBR.Instance.GetBy(p=> p.BusinessObjectKey == "secUserCompany" 
                        && p.secModule.GuidModule == moduleCore.GuidModule, contextRequest).FirstOrDefault();
                    
                    userCompanyLog = secCompAppBizObjectsBR.Instance.Create(userCompanyLog, contextRequest);    
                }
                
                string filterUserCompany = "it.secCompany.GuidCompany = Guid(\"" + contextRequest.Company.GuidCompany.ToString() + "\")" ;

                contextRequest.CustomQuery.IncludeAllCompanies = true;
                var userCompanyLogSummary = secUserCompaniesBR.Instance.GetFromOperation("sum", filterUserCompany, "", "Bytes", contextRequest);
                int userCompanyItems = secUserCompaniesBR.Instance.GetCount(filterUserCompany, contextRequest);
                if (userCompanyLogSummary != null)
                {
                    userCompanyLog.TotalBytes =  userCompanyLogSummary.Bytes;
                    userCompanyLog.TotalItems = userCompanyItems;

                    secCompAppBizObjectsBR.Instance.UpdateAgile(userCompanyLog, secCompAppBizObject.PropertyNames.TotalBytes, secCompAppBizObject.PropertyNames.TotalItems);
                }


                
                secCompAppBizObject secRoleLog = null;
                var secRoleLogBR = new secCompAppBizObjectsBR(true);
                secRoleLog = secRoleLogBR.GetBy(p=> p.secCompanyModule.GuidCompanyModule == companyEcosystem.GuidCompanyModule 
                                    && p.secBusinessObject.BusinessObjectKey == "secRole", contextRequest).FirstOrDefault();

                if(secRoleLog == null)
                {
                    secRoleLog = new secCompAppBizObject();
                    secRoleLog.secCompanyModule = companyEcosystem;
                    secRoleLog.secBusinessObject = secBusinessObjectsBR.Instance.GetBy(p=> p.BusinessObjectKey == "secRole" 
                        && p.secModule.GuidModule == moduleCore.GuidModule, contextRequest).FirstOrDefault();
                    
                    secRoleLog = secCompAppBizObjectsBR.Instance.Create(secRoleLog, contextRequest);    
                }
                
                string filterSecRoles = "it.OwnerCompany = Guid(\"" + contextRequest.Company.GuidCompany.ToString() + "\")" ;

                contextRequest.CustomQuery.IncludeAllCompanies = true;
                var secRoleLogSummary = secRolesBR.Instance.GetFromOperation("sum", filterSecRoles, "", "Bytes", contextRequest);
                int secRoleItems = secRolesBR.Instance.GetCount(filterSecRoles, contextRequest);
                if (secRoleLogSummary != null)
                {
                    secRoleLog.TotalBytes =  secRoleLogSummary.Bytes;
                    secRoleLog.TotalItems = secRoleItems;

                    secCompAppBizObjectsBR.Instance.UpdateAgile(secRoleLog, secCompAppBizObject.PropertyNames.TotalBytes, secCompAppBizObject.PropertyNames.TotalItems);
                }

                secCompAppBizObject secFilterQueryLog = null;
                var secFilterQueryLogBR = new secCompAppBizObjectsBR(true);
                secFilterQueryLog = secFilterQueryLogBR.GetBy(p=> p.secCompanyModule.GuidCompanyModule == companyEcosystem.GuidCompanyModule 
                                    && p.secBusinessObject.BusinessObjectKey == "secFilterQuery", contextRequest).FirstOrDefault();

                if(secFilterQueryLog == null)
                {
                    secFilterQueryLog = new secCompAppBizObject();
                    secFilterQueryLog.secCompanyModule = companyEcosystem;
                    secFilterQueryLog.secBusinessObject = secBusinessObjectsBR.Instance.GetBy(p=> p.BusinessObjectKey == "secFilterQuery" 
                        && p.secModule.GuidModule == moduleCore.GuidModule, contextRequest).FirstOrDefault();
                    
                    secFilterQueryLog = secCompAppBizObjectsBR.Instance.Create(secFilterQueryLog, contextRequest);    
                }
                
                string filterSecFilterQuery = "it.GuidCompany = Guid(\"" + contextRequest.Company.GuidCompany.ToString() + "\")" ;

                contextRequest.CustomQuery.IncludeAllCompanies = true;
                var secFilterQueryLogSummary = secFilterQueriesBR.Instance.GetFromOperation("sum", filterSecFilterQuery, "", "Bytes", contextRequest);
                int filterQueryItems = secFilterQueriesBR.Instance.GetCount(filterSecFilterQuery, contextRequest);
                if (secFilterQueryLogSummary != null)
                {
                    secFilterQueryLog.TotalBytes =  secFilterQueryLogSummary.Bytes;
                    secFilterQueryLog.TotalItems = filterQueryItems;

                    secCompAppBizObjectsBR.Instance.UpdateAgile(secFilterQueryLog, secCompAppBizObject.PropertyNames.TotalBytes, secCompAppBizObject.PropertyNames.TotalItems);
                }



                secCompAppBizObject secPropsDescLog = null;
                var secPropsDescLogBR = new secCompAppBizObjectsBR(true);
                secPropsDescLog = secPropsDescLogBR.GetBy(p=> p.secCompanyModule.GuidCompanyModule == companyEcosystem.GuidCompanyModule 
                                    && p.secBusinessObject.BusinessObjectKey == "secBizPropertyDescription", contextRequest).FirstOrDefault();

                if(secPropsDescLog == null)
                {
                    secPropsDescLog = new secCompAppBizObject();
                    secPropsDescLog.secCompanyModule = companyEcosystem;
                    secPropsDescLog.secBusinessObject = secBusinessObjectsBR.Instance.GetBy(p=> p.BusinessObjectKey == "secBizPropertyDescription" 
                        && p.secModule.GuidModule == moduleCore.GuidModule, contextRequest).FirstOrDefault();
                    
                    secPropsDescLog = secCompAppBizObjectsBR.Instance.Create(secPropsDescLog, contextRequest);    
                }
                
                string filterSecPropsDesc = "it.OwnerComptany = Guid(\"" + contextRequest.Company.GuidCompany.ToString() + "\")" ;

                contextRequest.CustomQuery.IncludeAllCompanies = true;
                var secPropsDescLogSummary = secBizPropertyDescriptionsBR.Instance.GetFromOperation("sum", filterSecPropsDesc, "", "Bytes", contextRequest);
                int secPropsDescCount = secBizPropertyDescriptionsBR.Instance.GetCount(filterSecPropsDesc, contextRequest);
                if (secPropsDescLogSummary != null)
                {
                    secPropsDescLog.TotalBytes =  secPropsDescLogSummary.Bytes;
                    secPropsDescLog.TotalItems = secPropsDescCount;

                    secCompAppBizObjectsBR.Instance.UpdateAgile(secPropsDescLog, secCompAppBizObject.PropertyNames.TotalBytes, secCompAppBizObject.PropertyNames.TotalItems);
                }
                
                secCompAppBizObject secWFLog = null;
                var secWFLogBR = new secCompAppBizObjectsBR(true);
                secWFLog = secWFLogBR.GetBy(p=> p.secCompanyModule.GuidCompanyModule == companyEcosystem.GuidCompanyModule 
                                    && p.secBusinessObject.BusinessObjectKey == "secWFActivityUserLog", contextRequest).FirstOrDefault();

                if(secWFLog == null)
                {
                    secWFLog = new secCompAppBizObject();
                    secWFLog.secCompanyModule = companyEcosystem;
                    secWFLog.secBusinessObject = secBusinessObjectsBR.Instance.GetBy(p=> p.BusinessObjectKey == "secWFActivityUserLog" 
                        && p.secModule.GuidModule == moduleCore.GuidModule, contextRequest).FirstOrDefault();
                    
                    secWFLog = secCompAppBizObjectsBR.Instance.Create(secWFLog, contextRequest);    
                }
                
                string filterWFLog = "it.GuidCompany = Guid(\"" + contextRequest.Company.GuidCompany.ToString() + "\")" ;

                contextRequest.CustomQuery.IncludeAllCompanies = true;
                var secWFLogSummary = secWFActivityUserLogsBR.Instance.GetFromOperation("sum", filterWFLog, "", "Bytes", contextRequest);
                int secWFLogCount = secWFActivityUserLogsBR.Instance.GetCount(filterWFLog, contextRequest);
                if (secWFLogSummary != null)
                {
                    secWFLog.TotalBytes =  secWFLogSummary.Bytes;
                    secWFLog.TotalItems = secWFLogCount;

                    secCompAppBizObjectsBR.Instance.UpdateAgile(secWFLog, secCompAppBizObject.PropertyNames.TotalBytes, secCompAppBizObject.PropertyNames.TotalItems);
                }


                // The security row's totals are the sums over all its tracking rows, including
                // rows not refreshed by this call.
                List<secCompAppBizObject> companyEcosystemObjs = secCompAppBizObjectsBR.Instance.GetBy(p=> p.secCompanyModule.GuidCompanyModule == companyEcosystem.GuidCompanyModule, contextRequest);
                companyEcosystem.TotalBytes = companyEcosystemObjs.Sum(p=> p.TotalBytes);
                companyEcosystem.TotalItems = companyEcosystemObjs.Sum(p=> p.TotalItems);

                secCompanyModulesBR.Instance.UpdateAgile(companyEcosystem, secCompanyModule.PropertyNames.TotalBytes, secCompanyModule.PropertyNames.TotalItems);
            }

        }

        /// <summary>
        /// Builds or refreshes one history row per day for a module. Days run from the company's
        /// creation date, or from 30 days back, up to today. Existing counters are reset, items
        /// changed since the earliest day are read again and counted per day, and messages are
        /// counted for the collab module. The method then stores everything and recomputes running
        /// byte sums over the module's history.
        /// </summary>
        public static void CalculateHistory(string appNameKey, bool forceRecalculate, ContextRequest contextRequest)
        {
            Guid guidCompany = contextRequest.Company.GuidCompany;

            secModule module = Cache.Caching.SystemObjects.GetModulesEnabled(contextRequest).FirstOrDefault(p=> p.ModuleKey == appNameKey);

            //get business objects
            List<secBusinessObject> businessObjects = secBusinessObjectsBR.Instance.GetBy(p=> p.secModule.ModuleKey == appNameKey, contextRequest);

            secCompanyModulesBR companyModuleProxy = new secCompanyModulesBR(true);
            secCompanyModule companyAppModule =
                companyModuleProxy.GetBy(p => p.secModule.ModuleKey == appNameKey &&
                                               p.secCompany.GuidCompany == guidCompany,
                        contextRequest)
                    .FirstOrDefault();
            
            
            //Get date with the correct hours 
            DateTime nowCompany = Globalization.DateAndTime.GetLocalNow(Globalization.LocalContexts.Company, contextRequest);
            DateTime nowUTC = DateTime.UtcNow;

            // Offset between UTC and company time, folded into 0 to 23. With UTC at 18:00 and
            // local time at 12:00 it is 6. With UTC at 02:00 and local time at 05:00, Hours is -3,
            // and (-3 + 24) % 24 gives 21.
            TimeSpan tUTCtoCompany = nowUTC - nowCompany;
            int hoursUTCToCompany = (tUTCtoCompany.Hours + 24) % 24;

            DateTime dateNowUTC = new DateTime(nowUTC.Year, nowUTC.Month, nowUTC.Day, hoursUTCToCompany, 0, 0);
            // Default start, 30 days before today's UTC date at that offset hour. It is replaced
            // by the company creation date converted to local time whenever that date is set.
            DateTime start = dateNowUTC.AddDays(-30);
            
            if(contextRequest.Company.CreatedDate != null)
            {
                start = Globalization.DateAndTime.ConvertUtcToLocal(contextRequest.Company.CreatedDate.Value,Globalization.LocalContexts.Company, contextRequest);
            }

            DateTime now = Globalization.DateAndTime.GetLocalNow(Globalization.LocalContexts.Company, contextRequest);
            TimeSpan countd = now - start;
            int countdays = countd.Days;
            
            //get already created date
            List<secCompAppHistory> currentHistory = new List<secCompAppHistory>();
            // Without forceRecalculate, only rows since start that already hold at least one
            // counter are taken. With it, every row since start is taken.
            if(!forceRecalculate)
            {
                currentHistory = secCompAppHistoriesBR.Instance.GetBy(p=> p.secCompanyModule.GuidCompanyModule == companyAppModule.GuidCompanyModule &&
                                                p.StatDate >= start && 
                                                (p.TotalBytes != null || p.TotalCreated != null || p.TotalDeleted != null || p.TotalMessages != null || p.TotalUpdated != null),
                contextRequest);
            }
            else
            {
                currentHistory = secCompAppHistoriesBR.Instance.GetBy(p=> p.secCompanyModule.GuidCompanyModule == companyAppModule.GuidCompanyModule &&
                                                p.StatDate >= start, 
                contextRequest);
            }
            
            int currentHistoryCount = currentHistory.Count();

            List<DateTime> dates = new List<DateTime>();

            // When no rows exist, the start day itself is added. The loop then adds countdays
            // minus the existing count further days, placed after as many days as there are rows.
            // For example, countdays 10 with 4 rows adds start+5 to start+10; with no rows it adds
            // start and start+1 to start+10.
            if(currentHistoryCount == 0)
            {
                dates.Add(new DateTime(start.Year, start.Month, start.Day));
            }

            countdays = countdays - currentHistoryCount;

            for(int i = 1; i <= countdays; i++)
            {
                DateTime dateCurrent = start.AddDays(i);
                if(currentHistoryCount >0)
                {
                    dateCurrent = start.AddDays(currentHistoryCount + i);
                }
                
                dates.Add(new DateTime(dateCurrent.Year, dateCurrent.Month, dateCurrent.Day));
            }

            //find stadistics that finish with previous date in the month
            DateTime? appInitialDate = null;
            if(dates.Count > 0)
            {
                // FirstOrDefault on DateTime values returns default(DateTime) when nothing
                // matches, not null. That is why the check below also treats year 1 as not found.
                appInitialDate = dates.FirstOrDefault(p=> p.Day == now.Day && p.Month == now.Month && p.Year == now.Year);
            }

            if(appInitialDate == null || appInitialDate.Value.Year == 1)
            {
                DateTime nowStatDay = new DateTime(now.Year, now.Month, now.Day);
                // When today is not among the generated days, today's stored row is read and added
                // if missing from the list, and today is appended to dates so a row exists for it.
                secCompAppHistory hToday = secCompAppHistoriesBR.Instance.GetBy(p=> p.StatDate == nowStatDay && p.secCompanyModule.GuidCompanyModule == companyAppModule.GuidCompanyModule, contextRequest).FirstOrDefault();

                if(hToday != null && !currentHistory.Exists(p=> p.StatDate == nowStatDay))
                {
                    currentHistory.Add(hToday);
                }


                appInitialDate = new DateTime(now.Year, now.Month, now.Day);
                dates.Add(appInitialDate.Value);
            }
            
            //si no tiene datos en la fecha seleccionada crearle 1 estadistica de la fecha obligatoriamente
            //si no existe y que lo cree
            foreach(var day in dates)
            {
                // A day with no loaded row gets one: for today the store is queried once more, and
                // otherwise a new row is created. The row is added to currentHistory so it takes
                // part in the counting below.
                var h = currentHistory.FirstOrDefault(p=> p.StatDate == day);
                if(h == null)
                {
                    if(day == new DateTime(now.Year, now.Month, now.Day))
                    {
                        h = secCompAppHistoriesBR.Instance.GetBy(p=> p.StatDate == day && p.secCompanyModule.GuidCompanyModule == companyAppModule.GuidCompanyModule, contextRequest).FirstOrDefault();    
                    }

                    if(h == null)
                    {
                        h = new secCompAppHistory();
                        h.StatDate = day;
                        h.secCompanyModule = companyAppModule;
                        h = secCompAppHistoriesBR.Instance.Create(h, contextRequest);
                    }

                    currentHistory.Add(h);
                }
            }


            // Dynamic filter for items created or updated after start, with DateTime(y,m,d,h,mi,s)
            // as a literal. It is replaced below when history rows exist.
            string filter = string.Format( "CreatedDate > DateTime({0},{1},{2},{3},{4},{5}) OR (UpdatedDate > DateTime({0},{1},{2},{3},{4},{5})) ",
            start.Year,start.Month,start.Day,start.Hour,start.Minute,start.Second);

            if (currentHistory.Count > 0)
            {
                DateTime date = currentHistory.OrderBy(p => p.StatDate).FirstOrDefault().StatDate;
                // ToUniversalTime treats a DateTime of Unspecified kind as local server time.
                date = date.ToUniversalTime();
                    filter = string.Format( "CreatedDate > DateTime({0},{1},{2},{3},{4},{5}) OR (UpdatedDate > DateTime({0},{1},{2},{3},{4},{5})) ",
                    date.Year,date.Month,date.Day,start.Hour,date.Minute,date.Second);

                // Counters are rebuilt from the items read below, so they start from zero.
                foreach(var day in currentHistory)
                {
                    day.TotalCreated = 0;
                    day.TotalUpdated = 0;
                    day.TotalBytes = 0;
                    day.TotalDeleted = 0;
                }

                // Unlike CalculateTotals and CalculateSpace, custom objects are not excluded here.
                foreach(var businessObject in businessObjects.Where(p=> !p.BusinessObjectKey.Contains("ReusableCatalog") 
                && !p.BusinessObjectKey.Contains("Proxy") &&
                    !string.IsNullOrEmpty(p.EntitySetName)))
                {
                    try
                    {
                        // Only the date, creator, updater, company and Bytes properties are
                        // requested. IncludeDeleted lets deleted items be returned for the deleted
                        // count.
                        contextRequest.CustomQuery = new CustomQuery();

                        string propNameCreatedDate = Apps.Integration.GetPropertyNameCreatedDate(businessObject.BusinessObjectKey,
                        businessObject.EntitySetName, businessObject.Usemode, module.ModuleNamespace, contextRequest);
                        if(!string.IsNullOrEmpty(propNameCreatedDate))
                        {
                            contextRequest.CustomQuery.SpecificProperties.Add(propNameCreatedDate);    
                        }
                        

                        string propNameUpdatedDate = Apps.Integration.GetPropertyNameUpdatedDate(businessObject.BusinessObjectKey,
                        businessObject.EntitySetName, businessObject.Usemode, module.ModuleNamespace, contextRequest);
                        if(!string.IsNullOrEmpty(propNameUpdatedDate))
                        {
                            contextRequest.CustomQuery.SpecificProperties.Add(propNameUpdatedDate);    
                        }
                        contextRequest.CustomQuery.SpecificProperties.Add("Bytes");

                        string propNameCreatedBy = Apps.Integration.GetPropertyNameCreatedBy(businessObject.BusinessObjectKey,
                        businessObject.EntitySetName, businessObject.Usemode, module.ModuleNamespace, contextRequest);
                        if(!string.IsNullOrEmpty(propNameCreatedBy))
                        {
                            contextRequest.CustomQuery.SpecificProperties.Add(propNameCreatedBy);    
                        }

                        string propNameUpdatedBy = Apps.Integration.GetPropertyNameUpdatedBy(businessObject.BusinessObjectKey,
                        businessObject.EntitySetName, businessObject.Usemode, module.ModuleNamespace, contextRequest);
                        if(!string.IsNullOrEmpty(propNameUpdatedBy))
                        {
                            contextRequest.CustomQuery.SpecificProperties.Add(propNameUpdatedBy);    
                        }
                        

                        string propNameCompany = Apps.Integration.GetPropertyNameCompany(businessObject.BusinessObjectKey,
                        businessObject.EntitySetName, businessObject.Usemode, module.ModuleNamespace, contextRequest);

                        if(!string.IsNullOrEmpty(propNameCompany))
                        {
                            contextRequest.CustomQuery.SpecificProperties.Add(propNameCompany);
                        }

                        contextRequest.CustomQuery.IncludeDeleted = true;

                        //Get data from App
                        List<ItemStatic> data = new List<ItemStatic>();   

                            if(businessObject.UseModeQuery == null)
                            {
                                businessObject.UseModeQuery = "";
                            }

                            // The change filter is appended to UseModeQuery on the business object
                            // itself; in this loop each business object is visited once.
                            businessObject.UseModeQuery = string.IsNullOrEmpty(businessObject.UseModeQuery) ? filter : businessObject.UseModeQuery + " AND " + filter;
                            foreach(var item in Apps.Integration.GetItemsFromApp(businessObject.BusinessObjectKey,
                            businessObject.EntitySetName, businessObject.secModule.ModuleNamespace, businessObject.UseModeQuery, contextRequest))
                            {
                                // Items whose company property name cannot be resolved are read
                                // through "GuidCompany".
                                string itemCompanyProp = Apps.Integration.GetPropertyNameCompany(item);
                                if(string.IsNullOrEmpty(itemCompanyProp))
                                {
                                    itemCompanyProp = "GuidCompany";
                                }

                                ItemStatic v = new ItemStatic();
                                // Utils.GetConverted fills the ItemStatic from the item using the
                                // listed property names.
                                v = (ItemStatic)Entities.Utils.GetConverted(v, item, "CreatedDate", "UpdatedDate", "Bytes", itemCompanyProp);
                                data.Add(v);    
                            }


                        // This loop runs once per business object, so the counters add up across
                        // objects, which is why they were reset to zero first.
                        foreach(var day in currentHistory)
                        {
                            if(day.StatDate == new DateTime(now.Year, now.Month, now.Day))
                            {
                                // Today's snapshot of used plus deleted space is taken once, from
                                // the module totals already stored, and later runs keep the first
                                // value.
                                if(day.TotalNowGlobalBytes == null)
                                {
                                    Dictionary<string, double> usedSpace = GetUsedSpace(appNameKey, contextRequest);
                                    day.TotalNowGlobalBytes = usedSpace["total-used"];
                                }
                            }

                            DateTime dayNext = day.StatDate.AddDays(1);

                            // Each window is [StatDate, StatDate + 1 day). An item created at
                            // 23:59 counts on that day, and one created at 00:00 the next day
                            // counts on the next.
                            int totalCreated = data.Count(p=> p.CreatedDate >= day.StatDate && p.CreatedDate < dayNext);
                            if(day.TotalCreated == null)
                            {
                                day.TotalCreated = 0;
                            }
                            day.TotalCreated += totalCreated;

                            // An item whose UpdatedDate equals its CreatedDate is not counted as
                            // updated, so a creation is not also counted as an update.
                            int totalUpdated = data.Count(p=> p.CreatedDate != p.UpdatedDate && (p.UpdatedDate >= day.StatDate && p.UpdatedDate < dayNext));
                            if(day.TotalUpdated == null)
                            {
                                day.TotalUpdated = 0;
                            }
                            day.TotalUpdated += totalUpdated;

                            // Bytes are attributed to the day the item was created, not to the day
                            // it was updated.
                            int bytes =  data.Where(p=> p.CreatedDate >= day.StatDate && p.CreatedDate < dayNext).Sum(p=> p.Bytes);
                            if(day.TotalBytes == null)
                            {
                                day.TotalBytes = 0;
                            }
                            day.TotalBytes = day.TotalBytes + bytes;

                            // A deleted item counts on the day of its last update while IsDeleted
                            // is true.
                            int deleted =  data.Count(p=> p.UpdatedDate >= day.StatDate && p.UpdatedDate < dayNext 
                                && p.IsDeleted == true);
                            if(day.TotalDeleted == null)
                            {
                                day.TotalDeleted = 0;
                            }
                            day.TotalDeleted += deleted;

                        }
                    }
                    catch(Exception)
                    {
                        
                    }
                }

                //si se tiene messages entonces calcular eso    
                if(module.ModuleKey == "SOLLAVOCollab")
                { 
                    contextRequest.CustomQuery = new CustomQuery();
                    contextRequest.CustomQuery.SpecificProperties.Add("SendDate");
                    contextRequest.CustomQuery.SpecificProperties.Add("FromCompany");
                    contextRequest.CustomQuery.SpecificProperties.Add("SendDate");
                    contextRequest.CustomQuery.SpecificProperties.Add("MessageGroup");

                    // Messages sent by the company since start. The string is built by
                    // concatenation first, and string.Format then fills in the date parts.
                    List<secMessage> messages = secMessagesBR.Instance.GetBy(string.Format("FromCompany == Guid(\"" + guidCompany.ToString() + "\") && SendDate >= DateTime({0},{1},{2},{3},{4},{5})",
                    start.Year,start.Month,start.Day,start.Hour,start.Minute,start.Second), contextRequest);

                    foreach(var day in currentHistory)
                    {
                        DateTime dayNext = day.StatDate.AddDays(1);

                        if(day.TotalMessages == null)
                        {
                            day.TotalMessages = 0;
                        }

                        // Only messages whose MessageGroup is not collab are counted, and the
                        // value replaces the day's TotalMessages rather than adding to it.
                        int totalMessages = messages.Count(p=> p.SendDate >= day.StatDate
                             && p.SendDate < dayNext 
                             && p.MessageGroup.IsCollab == false);

                        day.TotalMessages = totalMessages;
                    }
                }

                
                // All counters and today's TotalNowGlobalBytes are written for every day row in
                // one bulk call.
                secCompAppHistoriesBR.Instance.UpdateBulk(currentHistory, "TotalBytes", "TotalCreated", "TotalDeleted", "TotalUpdated", "TotalMessages", secCompAppHistory.PropertyNames.TotalNowGlobalBytes);
                contextRequest.CustomQuery = new CustomQuery();
                

                List<secCompAppHistory> prevHistory = new List<secCompAppHistory>();

                // Without forceRecalculate, only rows whose three sums are already set are walked.
                // With it, every history row of the company module is walked.
                if(!forceRecalculate)
                {
                    prevHistory = secCompAppHistoriesBR.Instance.GetBy(p=> p.secCompanyModule.GuidCompanyModule == companyAppModule.GuidCompanyModule 
                    && p.TotalSumBytes != null && p.TotalSumKbytes != null && p.TotalSumMb != null, contextRequest);
                }
                else
                {
                    prevHistory = secCompAppHistoriesBR.Instance.GetBy(p=> p.secCompanyModule.GuidCompanyModule == companyAppModule.GuidCompanyModule 
                    , contextRequest);
                }

                prevHistory = prevHistory.OrderBy(p=> p.StatDate).ToList();
                
                secCompAppHistory latestHistory = new secCompAppHistory() { TotalSumBytes = 0 };
                // Running totals in date order: each TotalSumBytes is the row's TotalBytes plus
                // the previous row's sum, and null TotalBytes counts as 0. Daily bytes of 100, 0
                // and 50 give sums of 100, 100 and 150.
                foreach (var h in prevHistory)
                {
                    if (h.TotalBytes == null)
                    {
                        h.TotalBytes = 0;
                    }
                    
                    h.TotalSumBytes = h.TotalBytes + latestHistory.TotalSumBytes;

                    
                    // KB and MB values are computed only for positive sums; at 0 the previous
                    // values of the row are kept.
                    if(h.TotalSumBytes > 0)
                    {
                        // The sum goes through its text form into a long before conversion.
                        h.TotalSumKbytes = Utilities.Converter.ConvertBytesToKilobytes(long.Parse(h.TotalSumBytes.Value.ToString()));
                    }

                    if(h.TotalSumBytes > 0)
                    {
                        h.TotalSumMb = Utilities.Converter.ConvertBytesToMegabytes(long.Parse(h.TotalSumBytes.Value.ToString()));
                    }

                    latestHistory.TotalBytes = h.TotalBytes;
                    latestHistory.TotalSumBytes = h.TotalSumBytes;
                    latestHistory.TotalSumKbytes = h.TotalSumKbytes;
                    latestHistory.TotalSumMb = h.TotalSumMb;
                }

                secCompAppHistoriesBR.Instance.UpdateBulk(prevHistory, "TotalSumBytes", "TotalSumKbytes", "TotalSumMb");
            }
        }
        

        /// <summary>
        /// Composes the filter with LinqKit's PredicateBuilder. It starts from a predicate that is
        /// true and adds bounds only for the dates given, and both bounds are inclusive. The
        /// company and module conditions are added in every case.
        /// </summary>
        public static List<secCompAppHistory> GetHistory(string appNameKey, DateTime? from, DateTime? to, ContextRequest contextRequest)
        {

            Expression<Func<secCompAppHistory, bool>> expresion = PredicateBuilder.True<secCompAppHistory>();

            if(from != null)
            {
                expresion = expresion.And(p=> p.StatDate >= from.Value);
            }

            if(to != null)
            {
                expresion = expresion.And(p=> p.StatDate <= to.Value);
            }

            expresion = expresion.And(p=> p.secCompanyModule.secCompany.GuidCompany == contextRequest.Company.GuidCompany &&
                                            p.secCompanyModule.secModule.ModuleKey == appNameKey);

            return secCompAppHistoriesBR.Instance.GetBy(expresion);
        }

        /// <summary>
        /// Stores an estimated size in the Bytes property of the items of one business object, page
        /// by page in pages of 1000 ordered by the key property. Without forceRecalculate, only
        /// items whose Bytes is null are measured. File objects add the value of their extra-size
        /// property. Exceptions are not caught here.
        /// </summary>
        public static void CalculateSpace(secBusinessObject businessObject, secCompAppBizObject comAppBizObj, List<secCompAppBizObject> comAppBizObjs, bool forceRecalculate, ContextRequest contextRequest)
        {
            secModule module = null;
            if (businessObject.GuidModule != null)
            {
                module = Cache.Caching.SystemObjects.GetModulesEnabled(contextRequest).FirstOrDefault(p => p.GuidModule == businessObject.GuidModule.Value);    
            }
            
            businessObject.secModule = module;

            bool isGlobal = module.ModuleKey == "SOLLAVOCoreSecurity";

            Guid guidsotesxCompany = Guid.Parse("{59A9D643-C110-4247-9490-693CFD223F99}");
            
            bool isSosDEV = false;
            if(module.ModuleKey == "SOLLAVOCoreSecurity" &&
                contextRequest.Company.GuidCompany != guidsotesxCompany)
            {
                isSosDEV = true;
            }

            // The whole method returns early for isSosDEV, so the check at the creation step
            // further down is true whenever it is reached.
            if(isSosDEV)
            {
                return;
            }

            // As in CalculateTotals, the if/else below overwrites this, so showAll ends up true
            // exactly when the company has no Parent.
            bool showAll = false;
            if (module.ModuleKey == "SOLLAVOCoreSecurity")
            {
                showAll = true;
            }

            if(contextRequest.Company.Parent != null )
            {
                showAll = false;
            }
            else
            {
                showAll = true;
            }


            if (string.IsNullOrEmpty(businessObject.Usemode) || 
                (!string.IsNullOrEmpty(businessObject.Usemode) && !string.IsNullOrEmpty(businessObject.UseModeQuery)))
            {
                string propNameCompany = Apps.Integration.GetPropertyNameCompany(businessObject.BusinessObjectKey,
                    businessObject.EntitySetName, businessObject.Usemode, module.ModuleNamespace, contextRequest);

                // Unlike CalculateTotals, this test is against null only, so an empty property
                // name also passes.
                if (propNameCompany != null | showAll)
                {
                    string propKeyName = Apps.Integration.GetPropertyKeyName(businessObject.BusinessObjectKey,
                        businessObject.EntitySetName, businessObject.Usemode, module.ModuleNamespace, contextRequest);

                    // A key property is required because paging orders by it; objects without one
                    // are skipped.
                    if (!string.IsNullOrEmpty(propKeyName))
                    {
                        EventLog.Action(EventLog.Actions.Info, "Calculating " + businessObject.BusinessObjectKey + " forced:" + forceRecalculate.ToString(), contextRequest);
                        
                        bool isFile = Apps.Integration.IsFile(businessObject.BusinessObjectKey, businessObject.EntitySetName, businessObject.Usemode, module.ModuleNamespace, contextRequest);
                        
                        string isExtraSizeProp = null;
                        if(isFile)
                        {
                            isExtraSizeProp = Apps.Integration.GetPropertyExtraSize(businessObject.BusinessObjectKey, 
                            businessObject.EntitySetName, businessObject.Usemode, module.ModuleNamespace, contextRequest);    
                        }


                        if(comAppBizObj == null && comAppBizObjs != null)
                        {
                            comAppBizObj = comAppBizObjs.FirstOrDefault(p=> p.GuidBusinessObject == businessObject.GuidBusinessObject);
                        }


                        if (comAppBizObj == null && !isSosDEV)
                        {
                            contextRequest.CustomQuery = new CustomQuery();
                            comAppBizObj = new secCompAppBizObject();
                            comAppBizObj.secCompanyModule = GetCompanyModule(contextRequest.Company.GuidCompany, businessObject.GuidModule.Value, contextRequest);
                            comAppBizObj.secBusinessObject = businessObject;
                            comAppBizObj = secCompAppBizObjectsBR.Instance.Create(comAppBizObj, contextRequest);

                            comAppBizObjs.Add(comAppBizObj);
                        }

                        contextRequest.CustomQuery = new CustomQuery();

                        bool usedPaging = true;

                        // Without forceRecalculate, the filter keeps only items not measured yet.
                        // With it, every item matching the existing UseModeQuery is measured
                        // again.
                        if (!forceRecalculate)
                        {
                            if(!string.IsNullOrEmpty(businessObject.UseModeQuery))
                            {
                                businessObject.UseModeQuery = businessObject.UseModeQuery + " AND Bytes = null";
                            }
                            else
                            {
                                businessObject.UseModeQuery = "Bytes = null";
                            }
                            
                            
                        }
                        else
                        {
                            usedPaging = true;
                            if(businessObject.UseModeQuery == null)
                            {
                                businessObject.UseModeQuery = "";
                            }
                        }


                        List<object> data = new List<object>();
                        int index = 1;
                        int totalCalculated = 0;
                        int totalCustomers = 0;
                        bool hasPendings = true;
                        int pages = 1;
                        int currentPage = 1;
                        
                        if(usedPaging)
                        {
                            
                            
                            contextRequest.CustomQuery = new CustomQuery();

                            //this change was forzed for SOLLAVOData offline calculate
                            contextRequest.PreventInterceptors = true;
                            contextRequest.CustomQuery.IncludeDeleted = true;

                            totalCustomers = Apps.Integration.GetCountItemsFromApp(businessObject.BusinessObjectKey,
                                businessObject.EntitySetName, businessObject.secModule.ModuleNamespace, businessObject.UseModeQuery, contextRequest);

                            // Pages are the item count divided by 1000, rounded up: 2500 items
                            // give 2 with a remainder of 500, so 3 pages. 1000 items or fewer,
                            // zero included, give 1 page, and the loop runs once.
                            if(totalCustomers > 1000)
                            {
                                Int64 pagesTemp =  totalCustomers % 1000;
                                pages = totalCustomers / 1000;

                                if(pagesTemp > 0)
                                {
                                    pages = pages + 1;
                                }
                            }

                            EventLog.Action(EventLog.Actions.Info, "Total for calculate " + totalCustomers.ToString(), contextRequest);
                        }

                        do
                        {
                            contextRequest.CustomQuery = new CustomQuery();
                            contextRequest.CustomQuery.IncludeAllCompanies = isGlobal;
                            contextRequest.CustomQuery.IncludeDeleted = true;
                            // With forceRecalculate the page number advances. Otherwise page 1 is
                            // read each time, because items saved with Bytes drop out of the
                            // "Bytes = null" filter, so the next first page holds the next
                            // unmeasured items.
                            contextRequest.CustomQuery.Page = forceRecalculate ? currentPage : 1;
                            contextRequest.CustomQuery.OrderBy = propKeyName;
                            contextRequest.CustomQuery.PageSize = 1000;

                            contextRequest.PreventInterceptors = true;

                            data = SOLLAVO.Core.Apps.Integration.GetItemsFromApp(businessObject.BusinessObjectKey,
                                businessObject.EntitySetName, businessObject.secModule.ModuleNamespace, businessObject.UseModeQuery, contextRequest);


                            currentPage = currentPage + 1;

                            if(!usedPaging)
                            {
                                hasPendings = data.Count == 1000;
                            }
                            else
                            {
                                // The loop runs exactly pages times: it continues while the next
                                // page number is not above the page count.
                                if(currentPage <= pages)
                                {
                                    hasPendings = true;
                                }
                                else
                                {
                                    hasPendings = false;
                                }
                            }

                            contextRequest.CustomQuery = new CustomQuery();
                            foreach (var item in data)
                            {
                                int extraSizeToAdd = 0;
                                if(isFile)
                                {
                                    if(!string.IsNullOrEmpty(isExtraSizeProp))
                                    {
                                        System.Reflection.PropertyInfo prop = item.GetType().GetProperty(isExtraSizeProp);
                                        
                                        if(prop != null)
                                        {
                                            object objExtraSize = prop.GetValue(item);
                                            if(objExtraSize != null)
                                            {
                                                // int.Parse throws a FormatException if the
                                                // extra-size value does not print as an integer.
                                                extraSizeToAdd = int.Parse(objExtraSize.ToString());
                                            }
                                        }
                                    }
                                }
                                
                                // GetBytes also nulls the item's relation properties before
                                // measuring; only the "Bytes" property is named in the update
                                // below.
                                int? bytes = UseData.GetBytes(item);

                                if(bytes != null)
                                {
                                    int totalBytes = bytes.Value + extraSizeToAdd;
                                    // The item type must have a writable Bytes property; otherwise
                                    // GetProperty returns null and this line throws, and the
                                    // exception reaches the caller's catch.
                                    item.GetType().GetProperty("Bytes").SetValue(item, totalBytes);    
                                }
                            }

                            if(data.Count > 0)
                            {
                                totalCalculated = totalCalculated + data.Count;

                                EventLog.Action(EventLog.Actions.Info, "Guardando espacio de " + businessObject.BusinessObjectKey +  " acumulado:" + totalCalculated.ToString() + " Part:" + index.ToString(), contextRequest);      
                                // Saves the page, naming only the "Bytes" property as changed.
                                Apps.Integration.UpdateItemsFromApp(businessObject.BusinessObjectKey,
                                    businessObject.EntitySetName, businessObject.secModule.ModuleNamespace, businessObject.Usemode, data, "Bytes");
                                
                            }

                            index = index + 1;

                        } while (hasPendings);
                    }
                }
            }
        }

        public static void CalculateSpace(string appNameKey, ContextRequest contextRequest)
        {
             // Measures only the items that have no size yet.
             CalculateSpace(appNameKey, false, contextRequest);
        }

        /// <summary>
        /// Runs CalculateSpace for the module's business objects in key order, with the same
        /// exclusions as CalculateTotals. An exception from one object is swallowed and the next
        /// one is processed.
        /// </summary>
        public static void CalculateSpace(string appNameKey, bool forceRecalculate, ContextRequest contextRequest)
        {
            bool isGlobal = false;
            if (appNameKey == "SOLLAVOCoreSecurity")
            {
                isGlobal = true;
            }

            //get BusinessObjects
            List<secBusinessObject> businessObjects = secBusinessObjectsBR.Instance.GetBy(p=> p.secModule.ModuleKey == appNameKey, contextRequest);

            Guid guidCompany = contextRequest.Company.GuidCompany;
            
            List<secCompAppBizObject> comAppBizObjs = secCompAppBizObjectsBR.Instance.GetBy(p =>
                p.secBusinessObject.secModule.ModuleKey == appNameKey &&
                p.secCompanyModule.secCompany.GuidCompany == guidCompany, contextRequest);

            foreach (var bo in businessObjects.OrderBy(p=> p.BusinessObjectKey).Where(p=> !p.BusinessObjectKey.Contains("ReusableCatalog") && !p.BusinessObjectKey.Contains("Proxy")
            && !string.IsNullOrEmpty(p.EntitySetName) &&
            !p.IsCustom))
            {
                try
                {
                    // Keys containing an underscore are processed only when the object has a
                    // Usemode; keys without one are always processed.
                    if(!bo.BusinessObjectKey.Contains("_") || (bo.BusinessObjectKey.Contains("_") && !string.IsNullOrEmpty(bo.Usemode)))
                    {
                        CalculateSpace(bo, null, comAppBizObjs, forceRecalculate, contextRequest);    
                    }
                    
                }
                catch (Exception)
                {
                    //filter or property that not exist
                }
            }
        }
    }
}
