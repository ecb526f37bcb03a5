/*
 * Carries the business rules and data access for secCompAppBizObject records, which hold byte and
 * item totals linked to a secBusinessObject and a secCompanyModule. Most read overloads build a
 * ContextRequest, often adding the current User and Company from My.Context.CurrentContext unless
 * preventSecurityRestrictions is set. They end in one of two GetBy funnels, one for a lambda and
 * one for a dynamic LINQ string, which open an EFContext and pass includes and the computed names
 * PluralName and ModuleComputed to a wider GetBy overload. QueryBuild fills
 * CustomQuery.SpecificProperties and SelectedFields, runs OnQuerySettings to register the two
 * computed expressions, and feeds GetSummaryOperation's byte sums. The get and count hooks add the
 * "all-catalogs" filter, OnTaken turns byte totals into text, and the write methods fill generated
 * keys and UTC dates where they are missing.
 */
using System;
using System.Collections.Generic;
using SOLLAVO.Core;
using SOLLAVO.Core.Utilities;
using System.Linq;
using System.Linq.Dynamic.Core;
using System.Linq.Expressions;
using System.Text;
using EFCore.BulkExtensions;
using LinqKit;
using Microsoft.EntityFrameworkCore;
using System.Security.Claims;
using SOLLAVO.Core.My;
using SOLLAVO.Core.Security.BusinessObjects;
using SOLLAVO.Core.Data;
using SOLLAVO.Core.Cache;
using SOLLAVO.Core.BR;
using SOLLAVO.Core.Linq;
using SOLLAVO.Core.Apps;
namespace SOLLAVO.Core.Security.BR
{
	/// <summary>
	/// Instances come from NewInstance, the shared Instance property or either constructor, and
	/// each of these sets AppNameKey to "SOLLAVOCoreSecurity" and EntityKey to
	/// "secCompAppBizObject". Read methods choose their security behaviour from
	/// preventSecurityRestrictions, so a BR made with the bool constructor set to true skips every
	/// User and Company fill below.
	/// </summary>
	public class secCompAppBizObjectsBR : BRBase<secCompAppBizObject>
	{
		/// <summary>
		/// Holds the object returned by Instance. It is created on the first read of Instance and
		/// kept afterwards, since nothing in this class resets it.
		/// </summary>
		private static secCompAppBizObjectsBR singlenton;
		/// <summary>
		/// Set to a new EFContext by both constructors. The bulk calls in CreateOrUpdateBulk run on
		/// this field, while most other methods declare a local EFContext named context that hides
		/// it inside their using blocks.
		/// </summary>
		private EFContext context;

		#region Business Rules by Action (CRUD)

		#region Getting
		/// <summary>
		/// Gives reads the same filter changes as counts by sending both through OnGettingCounting.
		/// </summary>
		private void OnGetting(object sender, BusinessRulesEventArgs<secCompAppBizObject> e)
		{
			this.OnGettingCounting(sender, e);
		}

		/// <summary>
		/// Override hook for reads. It only forwards to OnGetting, so any rule meant for reads
		/// alone would have to go here rather than into OnGettingCounting.
		/// </summary>
		protected override void OnVirtualGetting(object sender, BusinessRulesEventArgs<secCompAppBizObject> e)
		{
			OnGetting(sender, e);
		}
		#endregion

		#region Counting
		/// <summary>
		/// Override hook for counts. It forwards to OnCounting, which ends in the same
		/// OnGettingCounting as reads.
		/// </summary>
		protected override void OnVirtualCounting(object sender, BusinessRulesEventArgs<secCompAppBizObject> e)
		{
			OnCounting(sender, e);
		}
		#endregion

		#region Taken
		/// <summary>
		/// Fills the display text for the two byte totals on every item in e.Items. A total that is
		/// null or not above zero leaves its text member as it was, so an item with TotalBytes 0
		/// keeps whatever SizeText it already had.
		/// </summary>
		private void OnTaken(object sender, BusinessRulesEventArgs<secCompAppBizObject> e)
		{
			foreach (secCompAppBizObject secCompAppBizObject in e.Items)
			{
			    if (secCompAppBizObject.TotalBytes != null && secCompAppBizObject.TotalBytes > 0)
			    {
				    // The total is turned into a string and parsed back as a long so that
				    // Text.BytesToString gets the long it takes. For example, a TotalBytes of 2048
				    // reaches BytesToString as the long 2048.
				    secCompAppBizObject.SizeText = Text.BytesToString(long.Parse(secCompAppBizObject.TotalBytes.ToString()));
			    }
			    if (secCompAppBizObject.TotalBytesDeleted != null && secCompAppBizObject.TotalBytesDeleted > 0)
			    {
				    secCompAppBizObject.SizeDeletedText = Text.BytesToString(long.Parse(secCompAppBizObject.TotalBytesDeleted.ToString()));
			    }
			}
		}

		/// <summary>
		/// Override hook run with the loaded items. It forwards to OnTaken so that SizeText and
		/// SizeDeletedText are set before the items are used.
		/// </summary>
		protected override void OnVirtualTaken(object sender, BusinessRulesEventArgs<secCompAppBizObject> e)
		{
			OnTaken(sender, e);
		}
		#endregion

		#region SummaryOperation
		/// <summary>
		/// Summary operations get no extra rule here, because the body is empty.
		/// </summary>
		protected override void OnVirtualSummaryOperation(object sender, BusinessRulesEventArgs<secCompAppBizObject> e)
		{
		}
		#endregion

		#region Cache

		#endregion

		#region Counting
		/// <summary>
		/// Count requests get exactly the same filter changes as get requests, through
		/// OnGettingCounting.
		/// </summary>
		private void OnCounting(object sender, BusinessRulesEventArgs<secCompAppBizObject> e)
		{
			this.OnGettingCounting(sender, e);
		}
		#endregion

		#region Querys
		/// <summary>
		/// Called from QueryBuild unless ContextRequest.PreventInterceptors is set. It registers
		/// the dynamic LINQ text for the two computed attributes that QueryBuild leaves without a
		/// projection expression.
		/// </summary>
		private void OnQuerySettings(object sender, BusinessRulesEventArgs<secCompAppBizObject> e)
		{
			// includes
			if (!string.IsNullOrEmpty(e.ContextRequest.FreeText))
			{
				// The PluralName expression looks in secBusinessObject.secBizPropertyDescriptions
				// for entries that have no secBizObjProperty and have UICulture "es". When at
				// least one exists, the first one's PluralName is used; otherwise the value is
				// String.Empty. With free text the expression goes through IncludeComputedField,
				// and without it through SetQueryComputedField.
				e.IncludeComputedField(Security.BusinessObjects.secBusinessObject.PropertyNames.PluralName, "iif(it.secBusinessObject.secBizPropertyDescriptions.Count(it.secBizObjProperty == null && it.UICulture == \"es\") > 0, it.secBusinessObject.secBizPropertyDescriptions.Where(it.secBizObjProperty == null && it.UICulture == \"es\").FirstOrDefault().PluralName, String.Empty)");
			}
			else
			{
				e.SetQueryComputedField(Security.BusinessObjects.secBusinessObject.PropertyNames.PluralName, "iif(it.secBusinessObject.secBizPropertyDescriptions.Count(it.secBizObjProperty == null && it.UICulture == \"es\") > 0, it.secBusinessObject.secBizPropertyDescriptions.Where(it.secBizObjProperty == null && it.UICulture == \"es\").FirstOrDefault().PluralName, String.Empty)");
			}
			// ModuleComputed is secCompanyModule.secModule.Name. The nested iif gives null when
			// either secCompanyModule or its secModule is null, so the expression does not step
			// through a missing link.
			e.SetQueryComputedField(Security.BusinessObjects.secCompAppBizObject.PropertyNames.ModuleComputed, "iif(it.secCompanyModule != null, iif(it.secCompanyModule.secModule != null, it.secCompanyModule.secModule.Name , null) ,null)");
		}
		#endregion


		#endregion
		#region "Constructors"
		/// <summary>
		///  New Instance for secCompAppBizObjectsBR
		/// </summary>
		/// <remarks></remarks>
		/// <returns>secCompAppBizObjectsBR</returns>
		public static secCompAppBizObjectsBR NewInstance()
		{
			// Returns a new object on every call, each with its own context field, unlike
			// Instance, which hands back one shared object.
			return new secCompAppBizObjectsBR();
		}

		/// <summary>
		///  Instance for secCompAppBizObjectsBR
		/// </summary>
		/// <remarks></remarks>
		/// <returns>secCompAppBizObjectsBR</returns>
		public static secCompAppBizObjectsBR Instance
		{
			// Builds the shared object the first time it is read and returns that same object on
			// every later read.
			get
			{
				if (singlenton == null)
				{
					singlenton = new secCompAppBizObjectsBR();
				}
				return singlenton;
			}
		}
		public bool PreventAuditTrail { get; set; }
		/// <summary>
		///  New Instance for secCompAppBizObjectsBR
		/// </summary>
		/// <remarks></remarks>
		public secCompAppBizObjectsBR()
		{
			AppNameKey = "SOLLAVOCoreSecurity";
			EntityKey = "secCompAppBizObject";
		    // Every BR object gets its own EFContext for the field, and CreateOrUpdateBulk later
		    // writes through it.
		    context = new EFContext();
		}

		/// <summary>
		/// Constructor with preventSecurity value
		/// </summary>
		/// <param name="preventSecurity"></param>
		public secCompAppBizObjectsBR(bool preventSecurity)
		{
			AppNameKey = "SOLLAVOCoreSecurity";
			EntityKey = "secCompAppBizObject";
			// Passing true sets preventSecurityRestrictions. Read overloads then stop copying User
			// and Company from My.Context.CurrentContext and stop throwing when those are missing,
			// and Create and the bulk writes stop filling CreatedDate and UpdatedDate.
			preventSecurityRestrictions = preventSecurity;
		    context = new EFContext();
		}
		#endregion

		/// <summary>
		/// Returns the raw DbSet as an IQueryable. It goes through none of the QueryBuild, hook,
		/// include or User and Company handling that the GetBy overloads apply.
		/// </summary>
		public IQueryable<secCompAppBizObject> Get()
		{
			// The context is left open when this method returns, because the IQueryable is
			// returned unexecuted and runs against it when it is enumerated.
			var context = new EFContext();
			{
				return context.secCompAppBizObjects.AsQueryable();
			}
		}

		/// <summary>
		///  Get All the secCompAppBizObject objects of the model
		/// </summary>
		/// <remarks></remarks>
		/// <returns>
		///  List(Of secCompAppBizObject)
		/// </returns>
	    
		public List<secCompAppBizObject> GetAll()
		{
			// The always-true lambda goes to the one-argument GetBy(predicate). That overload adds
			// CurrentContext, User and Company unless security restrictions are off.
			return GetBy(p => true);
		}

		/// <summary>
		/// Get All the secCompAppBizObject objects of the model
		/// </summary>
		/// <param name="includes">"Relations to include in the result, splicated in | character" ej. secCompAppBizObjects|secCompAppBizObjects.secCompAppBizObjectss</param>
		/// <returns>
		/// List(Of secCompAppBizObject)
		/// </returns>
		/// <remarks></remarks>
		public List<secCompAppBizObject> GetAll(string includes)
		{
			// Goes through GetBy(predicate, string includes), which builds a ContextRequest
			// without User or Company.
			return GetBy(p => true, includes);
		}

		/// <summary>
		///  Gets the secCompAppBizObject object with the primary Key
		/// </summary>
		/// <param name="guidCompAppBizObject">guidCompAppBizObject</param>
		/// <remarks></remarks>
		/// <returns>
		///  secCompAppBizObject
		/// </returns>
		public secCompAppBizObject GetByKey(Guid guidCompAppBizObject)
		{
			// Loads related objects by default. Pass false to the two-argument overload to skip
			// them.
			return GetByKey(guidCompAppBizObject, true);
		}
		/// <summary>
		/// Gets the secCompAppBizObject, with the option to not load related objects.
		/// </summary>
		/// <param name="guidCompAppBizObject"></param>
		/// <param name="loadIncludes">false to prevent relations loading</param>
		/// <returns></returns>
		public secCompAppBizObject GetByKey(Guid guidCompAppBizObject, bool loadIncludes)
		{
			var predicate = PredicateBuilder.True<secCompAppBizObject>();
			// The key becomes a dynamic LINQ filter. A key such as
			// 3f2504e0-4f89-11d3-9a0c-0305e82c3301 gives GuidCompAppBizObject =
			// Guid("3f2504e0-4f89-11d3-9a0c-0305e82c3301"), because Guid.ToString writes the
			// lowercase hyphenated form.
			var filter = "GuidCompAppBizObject" + " = Guid(\"" + guidCompAppBizObject.ToString() + "\")";
			var cr = new ContextRequest();
			cr.CustomQuery = new CustomQuery();
			cr.CustomQuery.FilterExpressionString = filter;
			// FirstOrDefault gives null when no row has the key. The same text is also stored in
			// CustomQuery.FilterExpressionString.
			return this.GetBy(filter, loadIncludes, cr).FirstOrDefault();

		}

		/// <summary>
		/// Obtiene una lista de objetos secCompAppBizObject a partir de una cadena de busqueda
		/// </summary>
		/// <param name="strWhere">strWhere</param>
		/// <param name="loadRelations">Cargar relaciones o no</param>
		/// <remarks></remarks>
		/// <returns>List(Of secCompAppBizObject)</returns>
		public List<secCompAppBizObject> GetBy(string strWhere, bool loadRelations, ContextRequest contextRequest)
		{
			// With loadRelations false the call goes to GetBy(strWhere, contextRequest), which
			// fills User and Company or throws when they cannot be found. With true it goes
			// straight to the string funnel with empty includes, which skips that check.
			if (!loadRelations)
			{
				return GetBy(strWhere, contextRequest);
			}
			else
			{
				return GetBy(strWhere, contextRequest, "");
			}
		}

		/// <summary>
		/// Obtiene una lista de objetos secCompAppBizObject a partir de una cadena de busqueda
		/// </summary>
		/// <param name="strWhere">strWhere</param>
		/// <param name="loadRelations">Cargar relaciones o no</param>
		/// <remarks></remarks>
		/// <returns>List(Of secCompAppBizObject)</returns>
		public List<secCompAppBizObject> GetBy(string strWhere, bool loadRelations)
		{
			if (!loadRelations)
			{
				// Same split as the overload above, but a fresh ContextRequest is passed, so any
				// User and Company come only from the security fill on the false branch.
				return GetBy(strWhere, new ContextRequest());
			}
			else
			{
				return GetBy(strWhere, new ContextRequest(), "");
			}
		}

		/// <summary>
		///  Gets the secCompAppBizObject object with the key
		/// </summary>
		/// <param name="guidCompAppBizObject">guidCompAppBizObject</param>
		/// <param name="includes">joined entities</param>
		/// <remarks></remarks>
		/// <returns>secCompAppBizObject</returns>
		public secCompAppBizObject GetByKey(Guid guidCompAppBizObject, params Expression<Func<secCompAppBizObject, object>>[] includes)
		{
			var filter = "GuidCompAppBizObject" + " = Guid(\"" + guidCompAppBizObject.ToString() + "\")";
			// The lambda path runs through GetBy(predicate, params includes), which adds the
			// current User and Company unless security restrictions are off. It returns the first
			// match or null.
			Expression<Func<secCompAppBizObject, bool>> predicate = p => p.GuidCompAppBizObject == guidCompAppBizObject;
			return GetBy(predicate, includes).FirstOrDefault();
		}

		/// <summary>
		///  Gets the secCompAppBizObject by the key
		/// </summary>
		/// <param name="guidCompAppBizObject">guidCompAppBizObject</param>
		/// <param name="includes">joined entities separated by |</param>
		/// <remarks></remarks>
		/// <returns>secCompAppBizObject</returns>
		public secCompAppBizObject GetByKey(Guid guidCompAppBizObject, string includes)
		{
			var filter = "GuidCompAppBizObject" + " = Guid(\"" + guidCompAppBizObject.ToString() + "\")";
			// Goes through GetBy(string, string includes), whose ContextRequest carries only the
			// filter text and no User or Company.
			return GetBy(filter, includes).FirstOrDefault();
		}

		/// <summary>
		///  Gets the secCompAppBizObject object with the primary Key
		/// </summary>
		/// <param name="guidCompAppBizObject">guidCompAppBizObject</param>
		/// <param name="usemode">usemode</param>
		/// <param name="includes">joined entities separated by |</param>
		/// <remarks></remarks>
		/// <returns>secCompAppBizObject</returns>
		public secCompAppBizObject GetByKey(Guid guidCompAppBizObject, string usemode, string includes)
		{
			// A null ContextRequest makes the next overload build one with IsByKey, the filter
			// text and the usemode.
			return GetByKey(guidCompAppBizObject, usemode, null, includes);
		}

		/// <summary>
		///  Gets the secCompAppBizObject by the primary Key
		/// </summary>
		/// <param name="guidCompAppBizObject">guidCompAppBizObject</param>
		/// <param name="includes">joined entities separated by |</param>
		/// <remarks></remarks>
		/// <returns>secCompAppBizObject</returns>
		public secCompAppBizObject GetByKey(Guid guidCompAppBizObject, string usemode, ContextRequest context, string includes)
		{
			var filter = "GuidCompAppBizObject" + " = Guid(\"" + guidCompAppBizObject.ToString() + "\")";
			// A ContextRequest built here gets the key filter and the usemode. One supplied by the
			// caller keeps its own FilterExpressionString and UseMode, and must already have
			// CustomQuery set, because IsByKey is written on it below in both cases.
			if (context == null)
			{
				context = new ContextRequest();
				context.CustomQuery = new CustomQuery();
				context.CustomQuery.IsByKey = true;
				context.CustomQuery.FilterExpressionString = filter;
				context.UseMode = usemode;
			}
			context.CustomQuery.IsByKey = true;
			return GetBy(filter, context, includes).FirstOrDefault();
		}

		/// <summary>
		///  Get secCompAppBizObject collection by parameters
		/// </summary>
		/// <param name="predicate">predicate</param>
		/// <param name="pageSize">pagesize</param>
		/// <param name="page">page</param>
		/// <remarks></remarks>
		/// <returns>List(Of secCompAppBizObject)</returns>
		public List<secCompAppBizObject> GetBy(Expression<Func<secCompAppBizObject, bool>> predicate, int? pageSize, int? page)
		{
			// Gives paging only. orderBy and sortDirection are passed as null.
			return GetBy(predicate, pageSize, page, null, null);
		}

		/// <summary>
		///  Get secCompAppBizObject collection by parameters
		/// </summary>
		/// <param name="predicate">predicate</param>
		/// <param name="contextRequest">contextRequest</param>
		/// <remarks></remarks>
		/// <returns>List(Of secCompAppBizObject)</returns>
		public List<secCompAppBizObject> GetBy(Expression<Func<secCompAppBizObject, bool>> predicate, ContextRequest contextRequest)
		{
			// The "" argument is a string, so the call goes to the lambda funnel with no extra
			// includes.
			return GetBy(predicate, contextRequest, "");
		}

		/// <summary>
		///  Get secCompAppBizObject collection by parameters
		/// </summary>
		/// <param name="predicate">predicate</param>
		/// <param name="includes">includes</param>
		/// <param name="contextRequest">contextRequest</param>
		/// <remarks></remarks>
		/// <returns>List(Of secCompAppBizObject)</returns>
		public List<secCompAppBizObject> GetBy(Expression<Func<secCompAppBizObject, bool>> predicate, ContextRequest contextRequest, params Expression<Func<secCompAppBizObject, object>>[] includes)
		{
			// Turns each include lambda into text with Linq.Utils.IncludeToString and joins the
			// results with commas. A null or empty array gives "", so only the funnel's fixed
			// includes remain.
			var sb = new StringBuilder();
			if (includes != null)
			{
				foreach (var include in includes)
				{
					if (sb.Length > 0)
					{
						sb.Append(",");
					}
					sb.Append(Linq.Utils.IncludeToString(include));
				}
			}
			return GetBy(predicate, contextRequest, sb.ToString());
		}

		/// <summary>
		///  Get secCompAppBizObject collection by parameters
		/// </summary>
		/// <param name="predicate">predicate</param>
		/// <param name="includes">includes</param>
		/// <remarks></remarks>
		/// <returns>List(Of secCompAppBizObject)</returns>
		public List<secCompAppBizObject> GetBy(Expression<Func<secCompAppBizObject, bool>> predicate, string includes)
		{
			// No User or Company is set here, unlike the params-includes overload below. The
			// FilterExpressionString is "" because the filter travels as the lambda.
			var cr = new ContextRequest();
			cr.CustomQuery = new CustomQuery();
			cr.CustomQuery.FilterExpressionString = "";
			return GetBy(predicate, cr, includes);
		}

		/// <summary>
		///  Get secCompAppBizObject collection by parameters
		/// </summary>
		/// <param name="predicate">predicate</param>
		/// <param name="includes">includes</param>
		/// <remarks></remarks>
		/// <returns>List(Of secCompAppBizObject)</returns>
		public List<secCompAppBizObject> GetBy(Expression<Func<secCompAppBizObject, bool>> predicate, params Expression<Func<secCompAppBizObject, object>>[] includes)
		{
			var cr = new ContextRequest();
			cr.CustomQuery = new CustomQuery();
			// The current User and Company are copied only while security restrictions apply. With
			// preventSecurityRestrictions set, the request goes on without them.
			if (!preventSecurityRestrictions)
			{
				cr.User = My.Context.CurrentContext.User;
				cr.Company = My.Context.CurrentContext.Company;
			}
			cr.CustomQuery.FilterExpressionString = "";
			return GetBy(predicate, cr, includes);
		}

		public bool DisableCache { get; set; }

		/// <summary>
		/// Gets the secCompAppBizObject filtered by a Lambda Expressión
		/// </summary>
		/// <param name="predicate">Lambda expression</param>
		/// <param name="contextRequest"> pagesize</param>
		/// <param name="includes">Include entities separated by ','. Ej. AuthUser|AuthUserRole</param>
		/// <returns>List(Of secCompAppBizObject)</returns> 
		public List<secCompAppBizObject> GetBy(Expression<Func<secCompAppBizObject, bool>> predicate, ContextRequest contextRequest, string includes)
		{
			using (var context = new EFContext())
			{

				// These two relations are always passed as the simple includes, separately from
				// the includes string the caller supplies.
				var simpleIncludes = "secBusinessObject,secCompanyModule";
				var dinamicIncludes = new List<string>();

				// A null predicate becomes PredicateBuilder.True, so passing null returns every
				// row that the request's other settings allow.
				if (predicate == null)
				{
					predicate = PredicateBuilder.True<secCompAppBizObject>();
				}
				// The remaining arguments go to the wider GetBy as null or false. Nothing in this
				// funnel supplies a specific filter, a dynamic flag or a custom predicate.
				string specificFilter = null;
				Expression<Func<secCompAppBizObject, bool>> specificPredicate = null;
				bool hasDynamic = false;
				string predicateString = null;
				Expression<Func<secCompAppBizObject, bool>> customPredicate = null;
				return this.GetBy(context, predicate, contextRequest, includes, simpleIncludes, dinamicIncludes, predicateString, specificFilter, hasDynamic, specificPredicate, customPredicate);
			}
		}

		/// <summary>
		///  Get secCompAppBizObject collection by parameters
		/// </summary>
		/// <param name="predicateString">predicateString</param>
		/// <param name="contextRequest">contextRequest</param>
		/// <param name="includes">includes</param>
		/// <remarks></remarks>
		/// <returns>List(Of secCompAppBizObject)</returns>
		public List<secCompAppBizObject> GetBy(string predicateString, ContextRequest contextRequest, string includes)
		{
			// Funnel for every string-filter read. Unlike the lambda funnel, it builds the
			// EFContext from contextRequest.
			using (var context = new EFContext(contextRequest))
			{
				// Lists, separated by '|', the two attributes that have no column and are computed
				// by the expressions set in OnQuerySettings. The same list appears in
				// GetFromOperation, GetCount and GetSummaryOperation.
				var dynamicAttributes = "PluralName|ModuleComputed";
				var simpleIncludes = "secBusinessObject,secCompanyModule";
				List<string> dinamicIncludes = new List<string>();

				string specificFilter = null;
				string specificPredicate = null;
				bool hasDynamic = false;
				string predicate = null;
				string customPredicate = null;
				return GetBy(context, predicateString, contextRequest, includes, simpleIncludes, dinamicIncludes, predicate, specificFilter, hasDynamic, specificPredicate, customPredicate, dynamicAttributes);

			}
		}

		/// <summary>
		/// Splits fields on commas and passes them to the wider GetSummaryOperation together with a
		/// new secCompAppBizObject and the computed attribute list. "TotalBytes,TotalItems" becomes
		/// two names, and because of StringSplitOptions.None, "a,,b" keeps an empty middle entry.
		/// fields must not be null.
		/// </summary>
		public secCompAppBizObject GetFromOperation(string function, string filterString, string usemode, string fields, ContextRequest contextRequest)
		{
			using (var context = new EFContext(contextRequest))
			{
				var dynamicAttributes = "PluralName|ModuleComputed";
				var dynamicIncludes = new List<string>();
				string freeText = null;
				string specificFilter = null;
				bool hasDynamic = false;
				string addFilter = null;
				string predicateString = null;
				return this.GetSummaryOperation(context, new secCompAppBizObject(), function, filterString, usemode, addFilter, freeText, hasDynamic, specificFilter, predicateString, dynamicAttributes, contextRequest, fields.Split(char.Parse(","), StringSplitOptions.None).ToArray());
			}
		}

		/// <summary>
		/// Aplica la configuracion de BR a todas las peticiones de GetBy y Suma
		/// </summary>
		/// <param name="predicate"></param>
		/// <param name="filter"></param>
		/// <param name="efContext"></param>
		/// <param name="contextRequest"></param>
		/// <param name="method"></param>
		protected override void QueryBuild(string predicate, Filter filter, DbContext efContext, ContextRequest contextRequest, string method, List<string> includesList)
		{
		    // When the caller named no properties, thirteen defaults are used: the two foreign
		    // keys, the total and date columns, Bytes, TotalBytesDeleted and both relations. The
		    // key GuidCompAppBizObject is not among them and is added below only for "getby" and
		    // "sum".
		    if (contextRequest.CustomQuery.SpecificProperties.Count == 0)
		    {
		        contextRequest.CustomQuery.SpecificProperties.Add(secCompAppBizObject.PropertyNames.GuidCompanyModule);
		        contextRequest.CustomQuery.SpecificProperties.Add(secCompAppBizObject.PropertyNames.GuidBusinessObject);
		        contextRequest.CustomQuery.SpecificProperties.Add(secCompAppBizObject.PropertyNames.TotalBytes);
		        contextRequest.CustomQuery.SpecificProperties.Add(secCompAppBizObject.PropertyNames.TotalDeleted);
		        contextRequest.CustomQuery.SpecificProperties.Add(secCompAppBizObject.PropertyNames.TotalItems);
		        contextRequest.CustomQuery.SpecificProperties.Add(secCompAppBizObject.PropertyNames.TotalsUpdated);
		        contextRequest.CustomQuery.SpecificProperties.Add(secCompAppBizObject.PropertyNames.UpdatedDateTotals);
		        contextRequest.CustomQuery.SpecificProperties.Add(secCompAppBizObject.PropertyNames.Bytes);
		        contextRequest.CustomQuery.SpecificProperties.Add(secCompAppBizObject.PropertyNames.CreatedDate);
		        contextRequest.CustomQuery.SpecificProperties.Add(secCompAppBizObject.PropertyNames.UpdatedDate);
		        contextRequest.CustomQuery.SpecificProperties.Add(secCompAppBizObject.PropertyNames.TotalBytesDeleted);
		        contextRequest.CustomQuery.SpecificProperties.Add(secCompAppBizObject.PropertyNames.secBusinessObject);
		        contextRequest.CustomQuery.SpecificProperties.Add(secCompAppBizObject.PropertyNames.secCompanyModule);

		    }

		    // For reads and sums the key is always projected, so the results can still be told
		    // apart. The root of OrderBy is projected too, so sorting works. OrderBy
		    // "secBusinessObject.Name" adds "secBusinessObject", and "UpdatedDate" is added as it
		    // stands when it is not already present.
		    if (method == "getby" || method == "sum")
		    {
		        if (!contextRequest.CustomQuery.SpecificProperties.Contains("GuidCompAppBizObject"))
		        {
		            contextRequest.CustomQuery.SpecificProperties.Add("GuidCompAppBizObject");
		        }
		        if (!string.IsNullOrEmpty(contextRequest.CustomQuery.OrderBy))
		        {
		            string existPropertyOrderBy = contextRequest.CustomQuery.OrderBy;
		            if (contextRequest.CustomQuery.OrderBy.Contains("."))
		            {
		                existPropertyOrderBy = contextRequest.CustomQuery.OrderBy.Split(char.Parse("."),StringSplitOptions.None)[0];
		            }
		            if (
		                !contextRequest.CustomQuery.SpecificProperties.Exists(
		                    new Predicate<string>(p => p == existPropertyOrderBy)))
		            {
		                contextRequest.CustomQuery.SpecificProperties.Add(existPropertyOrderBy);
		            }
		        }
		    }

		    // fromUI is true when the request comes from the secCompAppBizObjects UI for
		    // GetForDetails. The complete filter text is built next so it can be searched for the
		    // computed names.
		    bool fromUI = contextRequest.IsFromUI("secCompAppBizObjects", UIActions.GetForDetails, contextRequest);
		    string filterComplete = predicate + filter.GetFilterComplete();

		    //Attributos dinamicos que requieren evaluacion
		    if (fromUI || !string.IsNullOrEmpty(predicate))
		    {
		        // A computed attribute is projected when the request is from the UI, or when a
		        // predicate is given and the filter text mentions that name. For example, the
		        // predicate "PluralName.Contains(\"x\")" adds PluralName but not ModuleComputed.
		        if (fromUI || filterComplete.Contains("PluralName"))
		        {
		            contextRequest.CustomQuery.SpecificProperties.Add("PluralName");
		        }
		        if (fromUI || filterComplete.Contains("ModuleComputed"))
		        {
		            contextRequest.CustomQuery.SpecificProperties.Add("ModuleComputed");
		        }
		    }
		    // A sum needs both byte columns, because GetSummaryOperation sums TotalBytes and
		    // TotalBytesDeleted. They are added here even when the caller's list left them out.
		    if (method == "sum")
		    {
		            if (!contextRequest.CustomQuery.SpecificProperties.Contains("TotalBytes"))
		            {
		                contextRequest.CustomQuery.SpecificProperties.Add("TotalBytes");
		            }
		            if (!contextRequest.CustomQuery.SpecificProperties.Contains("TotalBytesDeleted"))
		            {
		                contextRequest.CustomQuery.SpecificProperties.Add("TotalBytesDeleted");
		            }
		   }

		    // Projections are built only when the caller supplied no SelectedFields. Each specific
		    // property becomes a field whose Linq text starts as the property name itself.
		    if (contextRequest.CustomQuery.SelectedFields.Count == 0)
		    {
		        foreach (var specific in contextRequest.CustomQuery.SpecificProperties)
		        {
		            var linq = specific;

		            // SizeText and SizeDeletedText get no projection, because OnTaken fills them
		            // from the byte totals after loading.
		            if (specific != "SizeText" && specific != "SizeDeletedText")
		            {

		                if (specific == "PluralName" || specific == "ModuleComputed")
		                {
		                    // The two computed names get a null Linq, and the projection builder
		                    // in GetSummaryOperation skips entries with empty Linq.
		                    // OnQuerySettings registers the expressions for these names.
		                    linq = null;
		                }
		                else if (specific == "secBusinessObject")
		                {
		                    // An explicitly included relation is projected whole. Otherwise a
		                    // light secBusinessObject holding only GuidBusinessObject and Name is
		                    // built, or null when the relation is missing.
		                    if (includesList.Contains(specific))
		                    {
		                        linq = "it.secBusinessObject as secBusinessObject";
		                    }
		                    else
		                    {
		                        linq = "iif(it.secBusinessObject != null, new secBusinessObject(it.secBusinessObject.GuidBusinessObject, it.secBusinessObject.Name), null) as secBusinessObject";
		                    }
		                }
		                else if (specific == "secCompanyModule")
		                {
		                    // Same choice for secCompanyModule: the whole object when included,
		                    // otherwise an object holding only GuidCompanyModule and CustomDomain,
		                    // or null.
		                    if (includesList.Contains(specific))
		                    {
		                        linq = "it.secCompanyModule as secCompanyModule";
		                    }
		                    else
		                    {
		                        linq = "iif(it.secCompanyModule != null, new secCompanyModule(it.secCompanyModule.GuidCompanyModule, it.secCompanyModule.CustomDomain), null) as secCompanyModule";
		                    }
		                }
		                contextRequest.CustomQuery.SelectedFields.Add(new SelectedField { Name = specific, Linq = linq });

		            }

		            if (method == "getby" || method == "sum")
		            {
		                // A relation already projected above is taken out of includesList, so the
		                // loop after this one does not project it a second time.
		                if (includesList.Contains(specific))
		                {
		                    includesList.Remove(specific);
		                }
		            }

		        }
		    }

		    //from filter by includes
		    if (method == "getby" || method == "sum")
		    {
		        // Any include still left is projected whole. For example, when the caller supplied
		        // SelectedFields, so the loop above did not run, the include secCompanyModule adds
		        // "it.secCompanyModule as secCompanyModule". Empty names are skipped.
		        foreach (var include in includesList.Where(p => !string.IsNullOrEmpty(p)))
		        {
		            contextRequest.CustomQuery.SelectedFields.Add(new SelectedField { Name = include, Linq = "it." + include + " as " + include });
		        }
		    }

		    #region QuerySettings
		    BusinessRulesEventArgs<secCompAppBizObject> e = null;
		    // OnQuerySettings runs only when interceptors are allowed. The EFContext is passed as
		    // its sender and the filter as part of the event arguments.
		    if (!contextRequest.PreventInterceptors)
		    {
		        e = new BusinessRulesEventArgs<secCompAppBizObject> { Filter = filter, ContextRequest = contextRequest };
		        OnQuerySettings(efContext, e);
		    }
		    #endregion
		    if (e != null)
		    {
		        contextRequest = e.ContextRequest;

		    }
		}
		#region GetSummaryOperation

		public secCompAppBizObject GetSummaryOperation(string function, string filter)
		{
			// Builds a request carrying the current User and Company and leaves usemode unset.
			var contextRequest = new ContextRequest();
			contextRequest.User = My.Context.CurrentContext.User;
			contextRequest.Company = My.Context.CurrentContext.Company;
			contextRequest.User = My.Context.CurrentContext.User;
			contextRequest.Company = My.Context.CurrentContext.Company;
			return this.GetSummaryOperation(function, filter, contextRequest);
		}

		public secCompAppBizObject GetSummaryOperation(string function, string filter, ContextRequest contextRequest)
		{
			// Passes a null usemode, so the request's own UseMode is kept.
			return GetSummaryOperation(function, filter, null, contextRequest);
		}

		public secCompAppBizObject GetSummaryOperation(string function, string filter, string usemode)
		{
			// Like the two-argument form, but it also carries a usemode, which is applied only
			// when the request has none.
			var contextRequest = new ContextRequest();
			contextRequest.User = My.Context.CurrentContext.User;
			contextRequest.Company = My.Context.CurrentContext.Company;
			return GetSummaryOperation(function, filter, usemode, contextRequest);
		}

		/// <summary>
		/// filterString must not be null. Text before '|' goes to Filter.ProcessText, and text
		/// after it becomes the free text. "TotalItems &gt; 0|docs" gives the filter "TotalItems
		/// &gt; 0" and the free text "docs", and a string without '|' is processed whole.
		/// </summary>
		public secCompAppBizObject GetSummaryOperation(string function, string filterString, string usemode, ContextRequest contextRequest)
		{
			string freeText = null;
			var filter = new Filter();
			if (filterString.Contains("|"))
			{
				freeText = filterString.Split(char.Parse("|"),StringSplitOptions.None)[1];
				filter.ProcessText(filterString.Split(char.Parse("|"),StringSplitOptions.None)[0]);
			}
			else
			{
				filter.ProcessText(filterString);
			}
			if (!string.IsNullOrEmpty(filterString))
			{
				// The "ft" part comes from GetSpecificFilter, which reads the text after '|'. It
				// runs before QueryBuild, so PluralName and ModuleComputed conditions appear only
				// when the caller's SpecificProperties already held those names.
				filter.SetFilterPart("ft", GetSpecificFilter(filterString, contextRequest));
			}

			var item = new secCompAppBizObject();
			using (var context = new EFContext())
			{
				BusinessRulesEventArgs<secCompAppBizObject> e = null;
				// QueryBuild runs in "sum" mode with no includes. It fills the properties and
				// projections, makes sure both byte columns are present, and runs OnQuerySettings.
				QueryBuild(filterString, filter, context, contextRequest, "sum", new List<string>());
				// FreeText is set only after QueryBuild. During OnQuerySettings the request still
				// holds whatever FreeText the caller had set.
				contextRequest.FreeText = freeText;
				// A usemode passed as an argument never replaces a UseMode already on the request.
				if (contextRequest.UseMode == null && usemode != null)
				{
					contextRequest.UseMode = usemode;
				}
				if (e != null)
				{
					filter = e.Filter;
					contextRequest = e.ContextRequest;
					if (e.Cancel)
					{
						this.context = null;
						return e.Item;
					}

				}

				var complete = filter.GetFilterComplete();
				var text = new StringBuilder();
				var result = context.secCompAppBizObjects.AsQueryable();

				// These three Filter calls prepare the filter, and only the text from
				// GetFilterChildren is applied, through System.Linq.Dynamic.Core's string Where.
				// An empty result leaves every row in the query.
				filter.CleanAndProcess("PluralName|ModuleComputed");
				filter.GetFilterParentAndCoumputed();
				var filterQuery = filter.GetFilterChildren();
				var qresult = result.AsQueryable();
				if (!string.IsNullOrEmpty(filterQuery))
				{
					qresult = result.Where(filterQuery);
				}

				// Builds a dynamic projection such as "new (it.TotalBytes, iif(...) as
				// secBusinessObject)". Fields with empty Linq are skipped, and a comma is placed
				// only between entries.
				StringBuilder sb = new StringBuilder();
				sb.Append("new (");
				bool needsSeparator = false;

				foreach (var select in contextRequest.CustomQuery.SelectedFields
					.Where(p => !string.IsNullOrEmpty(p.Linq)))
				{
					if (needsSeparator)
					{
						sb.Append(", ");
					}
					// The "it." prefix is added only to plain names: no dot, no existing "it." and
					// PreventPrefix not set. "TotalBytes" becomes "it.TotalBytes", while any text
					// containing a dot is used as written.
					if (!select.Linq.Contains(".") && !select.Linq.StartsWith("it.") && !select.PreventPrefix)
					{
						sb.Append("it." + select.Linq);
					}
					else
					{
						sb.Append(select.Linq);
					}
					needsSeparator = true;

				}
				sb.Append(")");

				item = new secCompAppBizObject();

				// The projection is read back as secCompAppBizObject and summed twice, once per
				// column. The returned item carries only these two sums, and its other members
				// keep the values of a new object.
				var qg = qresult.Select<secCompAppBizObject>(sb.ToString());
				item.TotalBytes = qg.Sum(p => p.TotalBytes);
				item.TotalBytesDeleted = qg.Sum(p => p.TotalBytesDeleted);




			}

			return item;

		}
		#endregion


		/// <summary>
		///  Get secCompAppBizObject collection by parameters
		/// </summary>
		/// <param name="predicate">predicate</param>
		/// <param name="loadRelations">loadRelations</param>
		/// <param name="contextRequest">contextRequest</param>
		/// <remarks></remarks>
		/// <returns>List(Of secCompAppBizObject)</returns>
		public List<secCompAppBizObject> GetBy(Expression<Func<secCompAppBizObject, bool>> predicate, bool loadRelations, ContextRequest contextRequest)
		{
			// Both branches end in GetBy(predicate, contextRequest, ""). The false branch reaches
			// it through the two-argument overload.
			if (!loadRelations)
			{
				return GetBy(predicate, contextRequest);
			}
			else
			{
				return GetBy(predicate, contextRequest, "");
			}
		}

		/// <summary>
		///  Gets a collection of secCompAppBizObject by parameters
		/// </summary>
		/// <param name="predicate">predicate</param>
		/// <param name="pageSize">pageSize</param>
		/// <param name="page">Page</param>
		/// <param name="orderBy">OrderBy</param>
		/// <param name="sortDirection">SortDirection</param>
		/// <remarks></remarks>
		/// <returns>List(Of secCompAppBizObject)</returns>
		public List<secCompAppBizObject> GetBy(Expression<Func<secCompAppBizObject, bool>> predicate, int? pageSize, int? page, string orderBy, SortDirection? sortDirection)
		{
			// Puts paging and sort into a new CustomQuery. The request carries no User or Company.
			return GetBy(predicate, new ContextRequest() { CustomQuery = new CustomQuery() { Page = page, PageSize = pageSize, OrderBy = orderBy, SortDirection = sortDirection } });
		}

		public List<secCompAppBizObject> GetBy(Expression<Func<secCompAppBizObject, bool>> predicate)
		{
			// This is the only lambda overload that also sets CurrentContext on the request. That
			// happens, together with User and Company, only while security restrictions apply.
			var cr = new ContextRequest();
			cr.CustomQuery = new CustomQuery();
			if (!preventSecurityRestrictions)
			{
				cr.CurrentContext = My.Context.CurrentContext;
				cr.User = My.Context.CurrentContext.User;
				cr.Company = My.Context.CurrentContext.Company;
			}
			cr.CustomQuery.FilterExpressionString = null;
			return GetBy(predicate, cr, "");
		}

		/// <summary>
		/// Builds an OR search from the free text after '|'. Element [1] is used, so "a|b|c"
		/// searches "b", and a filter without '|' gives "". With PluralName listed and the text
		/// ab"c, the result is PluralName.Contains("ab\"c") OR
		/// it.secBusinessObject.Name.Contains("ab\"c") OR
		/// it.secCompanyModule.CustomDomain.Contains("ab\"c").
		/// </summary>
		protected override string GetSpecificFilter(string filter, ContextRequest contextRequest)
		{

			var freeText = string.Empty;
			if (filter.Contains("|"))
			{
				freeText = filter.Split(char.Parse("|"), StringSplitOptions.None)[1];
			}

			string specificFilter = "";
			if (!string.IsNullOrEmpty(freeText))
			{
				var sb = new StringBuilder();
				// Backslashes are doubled before quotes are escaped. In the other order, the
				// backslash added before each quote would itself be doubled and the quote would
				// end the string literal.
				var harrow = freeText.Replace("\\", "\\\\").Replace("\"", "\\\"");


				var specific = new StringBuilder();

				if (contextRequest.CustomQuery.SpecificProperties.Contains("PluralName"))
				{
					specific.Append(string.Format("PluralName.Contains(\"{0}\")", harrow));
				}
				if (contextRequest.CustomQuery.SpecificProperties.Contains("ModuleComputed"))
				{
					// The " OR " is added only when an earlier condition exists.
					if (specific.Length > 0)
					{
						specific.Append(" OR ");
					}
					specific.Append(string.Format("ModuleComputed.Contains(\"{0}\")", harrow));
				}
				// The business object Name and module CustomDomain conditions are always appended.
				// The " OR " is placed first only when a computed condition came before them.
				if (specific.Length > 0)
				{
					specific.Append(" OR ");
				}

				specific.Append(string.Format("it.secBusinessObject.Name.Contains(\"{0}\")", harrow) + " OR " + string.Format("it.secCompanyModule.CustomDomain.Contains(\"{0}\")", harrow));
				specificFilter = specific.ToString();


			}
			return specificFilter;
		}
		#region Instance Methods
		/// <summary>
		///  Gets a collection of secCompAppBizObject by parameters
		/// </summary>
		/// <param name="filter">filter</param>
		/// <param name="pageSize">pageSize</param>
		/// <param name="page">page</param>
		/// <param name="orderBy">
		///  OrderBy
		/// </param>
		/// <param name="orderDir">
		///  asc|desc
		/// </param>
		/// <remarks></remarks>
		/// <returns>
		///  List(Of secCompAppBizObject)
		/// </returns>
		public List<secCompAppBizObject> GetBy(string filter, int? pageSize, int? page, string orderBy, string orderDir, params object[] extraParams)
		{
			// Passes a null usemode, so the request keeps its own UseMode or none.
			return GetBy(filter, pageSize, page, orderBy, orderDir, null, extraParams);
		}

		/// <summary>
		///  Gets a collection of secCompAppBizObject by parameters
		/// </summary>
		/// <param name="filter">filter</param>
		/// <param name="pageSize">pageSize</param>
		/// <param name="page">page</param>
		/// <param name="orderBy">
		///  OrderBy
		/// </param>
		/// <param name="orderDir">
		///  asc|desc
		/// </param>
		/// <remarks></remarks>
		/// <returns>
		///  List(Of secCompAppBizObject)
		/// </returns>
		public List<secCompAppBizObject> GetBy(string filter, int? pageSize, int? page, string orderBy, string orderDir, string usemode, params object[] extraParams)
		{
			return GetBy(filter, pageSize, page, orderBy, orderDir, usemode, null, extraParams);
		}

		/// <summary>
		/// Defaults the order to UpdatedDate. Only the exact text "desc" sorts descending, so
		/// "DESC" or "Desc" sorts ascending. ExtraParams, order, direction and paging always
		/// overwrite what the request held.
		/// </summary>
		public List<secCompAppBizObject> GetBy(string filter, int? pageSize, int? page, string orderBy, string orderDir, string usemode, ContextRequest context, params object[] extraParams)
		{
			
            if (string.IsNullOrEmpty(orderBy))
			{
				orderBy = "UpdatedDate";
			}
			var sortD = SortDirection.Ascending;
			if (!string.IsNullOrEmpty(orderDir))
			{
				if (orderDir == "desc")
				{
					sortD = SortDirection.Descending;
				}
			}
			if (context == null)
			{
				context = new ContextRequest();
			}
			if (context.UseMode == null && usemode != null)
			{
				context.UseMode = usemode;
			}
			
			if (context.CustomQuery == null)
			{
				context.CustomQuery = new CustomQuery();
			}
			context.CustomQuery.ExtraParams = extraParams;
			context.CustomQuery.OrderBy = orderBy;
			context.CustomQuery.SortDirection = sortD;
			context.CustomQuery.Page = page;
			context.CustomQuery.PageSize = pageSize;
			// When the request has no CurrentContext and security applies, a current User and
			// Company are required, and the method throws otherwise. A request that already has a
			// CurrentContext skips this, though the next GetBy checks User and Company again.
			if (!preventSecurityRestrictions && context.CurrentContext == null)
			{
				if (My.Context.CurrentContext != null && My.Context.CurrentContext.Company != null && My.Context.CurrentContext.User != null)
				{
					context.User = My.Context.CurrentContext.User;
					context.Company = My.Context.CurrentContext.Company;
				}
				else
				{
					throw new Exception("The security rule require a specific user and company");
				}
				
			}
			
			return GetBy(filter, context);
		}

		/// <summary>
		///  Gets a collection of secCompAppBizObject by parameters
		/// </summary>
		/// <param name="strWhere">Filter</param>
		/// <param name="contextRequest">Context to filter parameters</param>
		/// <remarks></remarks>
		/// <returns>
		///  List(Of secCompAppBizObject)
		/// </returns>
		public List<secCompAppBizObject> GetBy(string strWhere, ContextRequest contextRequest)
		{
			// A null request is replaced by a new one with a CustomQuery. A request passed in is
			// used as it is, so it must already have a CustomQuery.
			if (contextRequest == null)
			{
				contextRequest = new ContextRequest();
				if (contextRequest.CustomQuery == null)
				{
					contextRequest.CustomQuery = new CustomQuery();
				}
			}
			// When security applies and either User or Company is missing, both are taken from the
			// current context. If the current context lacks either one, the call throws.
			if (!preventSecurityRestrictions)
			{
				if (contextRequest.User == null || contextRequest.Company == null)
				{
					if (My.Context.CurrentContext.Company != null && My.Context.CurrentContext.User != null)
					{
						contextRequest.User = My.Context.CurrentContext.User;
						contextRequest.Company = My.Context.CurrentContext.Company;
					}
					else
					{
						throw new Exception("The security rule require a specific User and Company ");
					}
				}
			}

			// The filter text always replaces any FilterExpressionString already on the request,
			// before the string funnel runs with empty includes.
			contextRequest.CustomQuery.FilterExpressionString = strWhere;
			return GetBy(strWhere, contextRequest, "");
		}

		/// <summary>
		/// Gets a collection of secCompAppBizObject by parameters
		/// </summary>
		/// <param name="strWhere">Filter</param>
		/// <returns>
		/// List(Of secCompAppBizObject)
		/// </returns>
		/// <remarks></remarks>
		public List<secCompAppBizObject> GetBy(string strWhere)
		{

			// No User or Company is added here. The null third argument is taken as the includes
			// string of the string funnel.
			var cr = new ContextRequest();
			cr.CustomQuery = new CustomQuery();
			cr.CustomQuery.FilterExpressionString = strWhere;
			return GetBy(strWhere, cr, null);
		}

		/// <summary>
		/// Gets a collection of secCompAppBizObject by parameters
		/// </summary>
		/// <param name="strWhere">Filter</param>
		/// <returns>
		/// List(Of secCompAppBizObject)
		/// </returns>
		/// <remarks></remarks>
		public List<secCompAppBizObject> GetBy(string strWhere, string includes)
		{
			// Same as GetBy(strWhere), but the caller's includes are passed on.
			var cr = new ContextRequest();
			cr.CustomQuery = new CustomQuery();
			cr.CustomQuery.FilterExpressionString = strWhere;
			return GetBy(strWhere, cr, includes);
		}

		/// <summary>
		/// Creates a new object of type secCompAppBizObject
		/// </summary>
		/// <param name="entity">"The "</param>
		/// <returns>
		///  secCompAppBizObject
		/// </returns>
		/// <remarks></remarks>
		public secCompAppBizObject Create(secCompAppBizObject entity)
		{
			// Uses the current User and Company, so My.Context.CurrentContext must be set.
			var contextRequest = new ContextRequest();
			contextRequest.User = My.Context.CurrentContext.User;
			contextRequest.Company = My.Context.CurrentContext.Company;
			return Create(entity, contextRequest);
		}

		public secCompAppBizObject Create(secCompAppBizObject entity, ContextRequest contextRequest)
		{
			var preventApplySPName = false;
			if (contextRequest != null && contextRequest.PreventInterceptors)
			{
				preventApplySPName = true;
			}

			// The new row is a separate secCompAppBizObject that receives the scalar values from
			// entity. The navigation objects secBusinessObject and secCompanyModule are not
			// copied, so only the two Guid foreign keys link the row.
			using (var context = new EFContext())
			{
				var efContext = new secCompAppBizObject();
				if (!preventSecurityRestrictions)
				{
					// Dates the caller left null get the current UTC time, but only while security
					// restrictions apply. With them prevented, null dates are stored as null.
					if (entity.CreatedDate == null)
					{
						entity.CreatedDate = DateTime.Now.ToUniversalTime();
					}
					if (entity.UpdatedDate == null)
					{
						entity.UpdatedDate = DateTime.Now.ToUniversalTime();
					}
				}

				BusinessRulesEventArgs<secCompAppBizObject> e = null;

				if (e != null)
				{
					if (e.Cancel)
					{
						this.context = null;
						return e.Item;
					}
				}

				// An empty key gets a sequential UUID. It is written to entity first and then
				// copied, so the caller's object ends up with the same key as the stored row.
				if (entity.GuidCompAppBizObject == Guid.Empty)
				{
					entity.GuidCompAppBizObject = UUID.NewSequential();
				}

				efContext.GuidCompAppBizObject = entity.GuidCompAppBizObject;

				// Properties
				efContext.GuidCompAppBizObject = entity.GuidCompAppBizObject;
				efContext.GuidCompanyModule = entity.GuidCompanyModule;
				efContext.GuidBusinessObject = entity.GuidBusinessObject;
				efContext.TotalBytes = entity.TotalBytes;
				efContext.TotalDeleted = entity.TotalDeleted;
				efContext.TotalItems = entity.TotalItems;
				efContext.TotalsUpdated = entity.TotalsUpdated;
				efContext.UpdatedDateTotals = entity.UpdatedDateTotals;
				efContext.Bytes = entity.Bytes;
				efContext.CreatedDate = entity.CreatedDate;
				efContext.UpdatedDate = entity.UpdatedDate;
				efContext.TotalBytesDeleted = entity.TotalBytesDeleted;
				// The copy is added to this method's EFContext and then passed, with the entity
				// and app keys, to the five-argument Create.
				context.secCompAppBizObjects.Add(efContext);
				Create(efContext, context, "secCompAppBizObject", "SOLLAVOCoreSecurity",  contextRequest);
				if (contextRequest != null && contextRequest.PreventInterceptors)
				{
					preventApplySPName = true;
				}
				if (e != null)
				{
					if (e.Item != null)
					{
						return e.Item;
					}
				}
				// Returns the caller's entity, not the copy that was added to the context.
				return entity;
			}
		}

		/// <summary>
		/// Creates a new group of objects
		/// </summary>
		/// <param name="entities">A collection of objects to save In DB</param>
		/// <remarks></remarks>
		public void Create(List<secCompAppBizObject> entities)
		{
			// Uses the current User and Company for every entity in the list.
			var contextRequest = new ContextRequest();
			contextRequest.User = My.Context.CurrentContext.User;
			contextRequest.Company = My.Context.CurrentContext.Company;
			Create(entities, contextRequest);
		}

		/// <summary>
		/// Crea una nueva serie de objetos
		/// </summary>
		/// <param name="entities">Una coleccion de objetos a guardar en la base de datos</param>
		/// <remarks></remarks>
		public void Create(List<secCompAppBizObject> entities, ContextRequest contextRequest)
		{

			// Entities are created one at a time, each through its own EFContext. An exception
			// stops the loop, and entities earlier in the list have already gone through Create by
			// then.
			foreach (var entity in entities)
			{
				Create(entity, contextRequest);
			}
		}
		public void CreateOrUpdateBulk(List<secCompAppBizObject> entities, ContextRequest contextRequest)
		{
			// "cu" is not "c" or "u", so the bulk method uses insert-or-update.
			CreateOrUpdateBulk(entities, "cu", contextRequest);
		}
		void CreateOrUpdateBulk(List<secCompAppBizObject> entities, string actionKey, ContextRequest contextRequest)
		{
			// An empty list returns at once, without touching the database.
			if (entities.Count() > 0)
			{
				var preventApplySPName = false;
				if (contextRequest != null)
				{
					if (contextRequest.PreventInterceptors)
					{
						preventApplySPName = true;
					}
				}

				// Before writing, each entity gets a sequential key when its key is empty, and
				// gets UTC dates where null while security applies. CreatedDate is left alone for
				// "u". The foreign keys are copied from secBusinessObject and secCompanyModule
				// when those objects are set, so they override any Guid the entity already held.
				foreach (var entity in entities)
				{
					if (entity.GuidCompAppBizObject == default(Guid))
					{
						entity.GuidCompAppBizObject = UUID.NewSequential();
					}
					if (!preventSecurityRestrictions)
					{
						if (actionKey != "u")
						{
							if (entity.CreatedDate == null)
							{
								entity.CreatedDate = DateTime.Now.ToUniversalTime();
							}
						}
						if (entity.UpdatedDate == null)
						{
							entity.UpdatedDate = DateTime.Now.ToUniversalTime();
						}
					}

					if (entity.secBusinessObject != null)
					{
						entity.GuidBusinessObject = entity.secBusinessObject.GuidBusinessObject;
					}
					if (entity.secCompanyModule != null)
					{
						entity.GuidCompanyModule = entity.secCompanyModule.GuidCompanyModule;
					}
				}

				using (new EFContext())
				{
					// The action key selects the EFCore.BulkExtensions call: "c" inserts, "u"
					// updates, and any other key inserts or updates. The calls run on the context
					// field made in the constructor.
					if (actionKey == "c")
					{
						context.BulkInsert(entities);
					}
					else if (actionKey == "u")
					{
						context.BulkUpdate(entities);
					}
					else
					{
						context.BulkInsertOrUpdate(entities);
					}
				}
			}
		}

		public void CreateBulk(List<secCompAppBizObject> entities, ContextRequest contextRequest)
		{
			// Insert only. A row whose key already exists is not updated by this path.
			CreateOrUpdateBulk(entities, "c", contextRequest);
		}

		/// <summary>
		/// Agile Update
		/// </summary>
		/// <param name="item"></param>
		/// <param name="fields"></param>
		public void UpdateAgile(secCompAppBizObject item, params string[] fields)
		{
			// Passes no request. The update then has no cloned request whose property list could
			// gain UpdatedDate.
			UpdateAgile(item, null, fields);
		}

		/// <summary>
		/// Agile Update
		/// </summary>
		/// <param name="item"></param>
		/// <param name="contextRequest"></param>
		/// <param name="fields"></param>
		public void UpdateAgile(secCompAppBizObject item, ContextRequest contextRequest, params string[] fields)
		{
			ContextRequest cloneRequest = null;
			if (contextRequest != null)
			{
				// The request is copied, so adding UpdatedDate to its property list below does not
				// change the caller's request.
				cloneRequest = My.Context.BuildContextRequestCopySafe(contextRequest);
			}
			var preventApplySPName = false;
			if (contextRequest?.PreventInterceptors == true)
			{
				preventApplySPName = true;
			}

			BusinessRulesEventArgs<secCompAppBizObject> e = null;


			if (e != null)
			{

				if (e.Cancel)
				{
					return;
				}
				
			}
			using (var context = new EFContext())
			{
				// UpdatedDate is always set to the current UTC time. When the cloned request lists
				// specific properties, UpdatedDate is added to that list so the new time is
				// written too.
				item.UpdatedDate = DateTime.Now.ToUniversalTime();
				if (cloneRequest != null)
				{
					if (cloneRequest.CustomQuery?.SpecificProperties.Count() > 0)
					{
						if(!cloneRequest.CustomQuery.SpecificProperties.Contains("UpdatedDate"))
						{
							cloneRequest.CustomQuery.SpecificProperties.Add("UpdatedDate");
						}
					}
				}
				
				// fields must not be null, because ToList is called on it. Called with no field
				// names, params supplies an empty array.
				base.UpdateAgile(item, context, cloneRequest, fields.ToList());
			}
		}

		public void UpdateBulk(List<secCompAppBizObject> items, params string[] fields)
		{
			// The field names become SpecificProperties of a new request, which the list overload
			// passes to BulkUpdate.
			var request = new ContextRequest();
			request.CustomQuery = new CustomQuery();
			foreach (var field in fields)
			{
				request.CustomQuery.SpecificProperties.Add(field);
			}
			UpdateBulk(items, request);
		}
		public void DeleteBulk(List<secCompAppBizObject> entities, ContextRequest contextRequest = null)
		{
			// Each key is attached as a bare entity marked Deleted, and one SaveChanges removes
			// them all. A key must not appear twice in the list, since EF Core will not track two
			// instances with the same key. A count that differs from the list size is only logged
			// through EventLog.Error and does not throw.
			using (var context = new EFContext())
			{
				foreach (secCompAppBizObject entity in entities)
				{
					var efEntity = new secCompAppBizObject
					{
						GuidCompAppBizObject = entity.GuidCompAppBizObject
					};
					context.Entry(efEntity).State = EntityState.Deleted;
				}
				var result = context.SaveChanges();
				if (result != entities.Count)
                {
                    EventLog.Error("Has been changed " + result.ToString() + " items but the expected value is: " + entities.Count.ToString());
                }
			}
		}

		public void UpdateBulk(List<secCompAppBizObject> items, ContextRequest contextRequest)
		{
			// An empty list returns without opening a context. For the others, UpdatedDate is
			// filled only when null and security applies, and the foreign keys are copied from any
			// navigation objects that are set.
			if (items.Count() > 0)
			{

				foreach (var entity in items)
				{

					if (!preventSecurityRestrictions)
					{
						if (entity.UpdatedDate == null)
						{
							entity.UpdatedDate = DateTime.Now.ToUniversalTime();
						}
					}
					

					if (entity.secBusinessObject != null)
					{
						entity.GuidBusinessObject = entity.secBusinessObject.GuidBusinessObject;
					}
					if (entity.secCompanyModule != null)
					{
						entity.GuidCompanyModule = entity.secCompanyModule.GuidCompanyModule;
					}
				}

				using (var context = new EFContext())
				{
					// The whole list is written with BulkUpdate in one call, limited to the field
					// list when one is given. UpdatedDate is filled only when it is null.
					BulkUpdate(context, items, contextRequest, "GuidCompAppBizObject");
				}


			}
		}
		/// <summary>
		/// Updates a secCompAppBizObject
		/// </summary>
		/// <param name="entity">the entity to update</param>
		/// <remarks></remarks>
		public secCompAppBizObject Update(secCompAppBizObject entity)
		{
			// Uses the current User and Company. The list overload below fills them the same way
			// when passed a null request.
			var contextRequest = new ContextRequest();
			contextRequest.User = My.Context.CurrentContext.User;
			contextRequest.Company = My.Context.CurrentContext.Company;
			return Update(entity, contextRequest);
		}
		/// <summary>
		/// Updates a secCompAppBizObject
		/// </summary>
		/// <param name="entity">the entity to update</param>
		/// <remarks></remarks>
		public secCompAppBizObject Update(secCompAppBizObject entity, ContextRequest contextRequest)
		{
			
			// A null request gets the current User and Company.
			if (contextRequest == null)
			{
				contextRequest = new ContextRequest();
				contextRequest.User = My.Context.CurrentContext.User;
				contextRequest.Company = My.Context.CurrentContext.Company;
			}

			using (var context = new EFContext())
			{
				BusinessRulesEventArgs<secCompAppBizObject> e = null; 
				var preventApplySPName = false;
				if (contextRequest != null && contextRequest.PreventInterceptors)
				{
					preventApplySPName = true;
				}

				if (e != null)
				{
					if (e.Cancel)
					{
						return e.Item;
					}
				}
				var copySafeRequest = contextRequest.CopySafe();
				copySafeRequest.CustomQuery.IncludeDeleted = true;
				copySafeRequest.CustomQuery.IncludeAllCompanies = true;
				copySafeRequest.PreventInterceptors = true;
				var preventSecurityBR = new secCompAppBizObjectsBR(true);

				// The stored row must exist. With no match, efContext is null and the Entry call
				// throws. SetValues copies the entity's current values onto the tracked row.
				var efContext = context.secCompAppBizObjects.FirstOrDefault(p => p.GuidCompAppBizObject == entity.GuidCompAppBizObject);
				context.Entry(efContext).CurrentValues.SetValues(entity);

				// The stored row gets a new UTC UpdatedDate, but the returned entity keeps its
				// own. Because CreatedDate and Bytes are marked unmodified, the values stored in
				// those columns stay as they were.
				efContext.UpdatedDate = DateTime.Now.ToUniversalTime();

				context.Entry(efContext).Property(x => x.CreatedDate).IsModified = false;
				context.Entry(efContext).Property(x => x.Bytes).IsModified = false;
				
			    context.SaveChanges();

				return entity;
			}

		}

		/// <summary>
		/// Inserts or updates the secCompAppBizObject
		/// </summary>
		/// <param name="entity">The entity</param>
		/// <remarks></remarks>
		public secCompAppBizObject Save(secCompAppBizObject entity)
		{
			// An already stored key goes through Update; any other entity goes through Create.
			if (entity.GuidCompAppBizObject != Guid.Empty && GetCount(p => p.GuidCompAppBizObject == entity.GuidCompAppBizObject) > 0)
			{
				// GetCount(predicate) reads My.Context.CurrentContext, so a current context must
				// exist before Save runs. The existence check and the write are separate calls.
				return Update(entity);
			}
			return Create(entity);
		}

		/// <summary>
		/// Saves a collection of secCompAppBizObject
		/// </summary>
		/// <param name="entities">entities</param>
		/// <remarks></remarks>
		public int Save(List<secCompAppBizObject> entities)
		{
			// Unlike Save(entity), there is no existence check: every entity goes through Create.
			// The return value is the list's Count.
			Create(entities);
			return entities.Count;
		}

		/// <summary>
		/// Deletes a secCompAppBizObject
		/// </summary>
		/// <param name="entity">the entity to delete</param>
		/// <remarks></remarks>
		public void Delete(secCompAppBizObject entity)
		{
			// Passes a null request, and the work ends in the list-based Delete.
			Delete(entity, null);
		}

		public void Delete(secCompAppBizObject entity, ContextRequest contextRequest)
		{
			// Wraps the single entity in a list. Failures are then logged by the list overload
			// rather than thrown to the caller.
			var entities = new List<secCompAppBizObject>();
			entities.Add(entity);
			Delete(entities, contextRequest);
		}

		public void Delete(string query, Guid[] guids, ContextRequest contextRequest)
		{
		    // Items are loaded through a new BR that has security restrictions in their default
		    // state. The guids become the request's ExtraParams, and the query uses default
		    // ordering by UpdatedDate.
		    var br = new secCompAppBizObjectsBR();
            var items = br.GetBy(query, null, null, null, null, null, contextRequest, guids);
			Delete(items, contextRequest);
		}

		/// <summary>
		/// Marks the given entity Deleted in a new EFContext and saves. Unless
		/// e.PreventPartialPropagate is set, a supplied e gets the entity as its Item before the
		/// delete runs.
		/// </summary>
		public void Delete(secCompAppBizObject entity, ContextRequest contextRequest, BusinessRulesEventArgs<secCompAppBizObject> e = null)
		{
			using (var context = new EFContext())
			{
				BusinessRulesEventArgs<secCompAppBizObject> e1 = null;
				var entities = new List<secCompAppBizObject>();
				entities.Add(entity);
                if (e == null || !e.PreventPartialPropagate)
                {
                    if (e != null)
                    {
                        e.Item = entity;
                    }
                }
			
				if (e1 != null)
				{
					if (e1.Cancel)
					{
						this.context = null;
						return;
					}
				}
				context.Entry(entity).State = EntityState.Deleted;
                context.SaveChanges();


                if (e == null || !e.PreventPartialPropagate)
                {
                    if (e1 == null)
                    {
                        e1 = new BusinessRulesEventArgs<secCompAppBizObject>() { ContextRequest = contextRequest, Item = entity, Items = null };
                    }
                }

			}
		}

		public void Delete(List<secCompAppBizObject> entities, ContextRequest contextRequest = null)
		{
			//Es la peticion de borrado de varios items
			//==========================BR==================
			BusinessRulesEventArgs<secCompAppBizObject> e = null;

			if (e != null)
			{
				if (e.Cancel)
				{
					context = null;
					return;
				}
			}


			var oe = new BusinessRulesEventArgs<secCompAppBizObject>();
			if (e != null)
			{
				oe = e;
			}
			else
			{
				// The shared event arguments hold the whole list in Items. Item is set only when
				// the list has exactly one entity.
				oe = new BusinessRulesEventArgs<secCompAppBizObject>() { ContextRequest = contextRequest, Item = (entities.Count == 1 ? entities[0] : null), Items = entities };
			}

			// Each entity is deleted on its own. An exception is logged and the loop goes on, so
			// one failure neither stops the rest nor reaches the caller.
			foreach (var entity in entities)
			{
				try
				{
					Delete(entity, contextRequest, oe);
				}
				catch (Exception ex)
				{
					EventLog.Error(ex);
				}
			}
			if (e == null)
			{
				e = new BusinessRulesEventArgs<secCompAppBizObject>() { ContextRequest = contextRequest, CountResult = entities.Count, Item = null, Items = entities };
			}
		}


		/// <summary>
		///  Get the count of the secCompAppBizObject collection by a predicate
		/// </summary>
		/// <param name="predicate">predicate
		/// </param>
		/// <remarks></remarks>
		/// <returns>
		///  Integer
		/// </returns>
		public int GetCount(Expression<Func<secCompAppBizObject, bool>> predicate)
		{
			// Uses the current User and Company and then counts through the lambda overload below.
			var cr = new ContextRequest();
			cr.User = My.Context.CurrentContext.User;
			cr.Company = My.Context.CurrentContext.Company;
			return GetCount(predicate, cr);
		}

		/// <summary>
		///  Get the count of the secCompAppBizObject collection by a predicate
		/// </summary>
		/// <param name="predicate">predicate
		/// </param>
		/// <remarks></remarks>
		/// <returns>
		///  Integer
		/// </returns>
		public int GetCount(Expression<Func<secCompAppBizObject, bool>> predicate, ContextRequest contextRequest)
		{
			// Counts straight from the DbSet. AsExpandable lets LinqKit expand predicates built
			// with PredicateBuilder. No QueryBuild, count hook or User and Company filter is
			// applied here, and a null predicate counts every row.
			using (var context = new EFContext())
			{
				if (predicate == null)
				{
					predicate = PredicateBuilder.True<secCompAppBizObject>();
				}

				return context.secCompAppBizObjects.AsExpandable().Count(predicate);
			}
		}

		/// <summary>
		///  Get the count of the secCompAppBizObject collection by a filter
		/// </summary>
		/// <param name="predicate">filter</param>
		/// <remarks></remarks>
		/// <returns>
		///  Integer
		/// </returns>
		public int GetCount(string predicate, ContextRequest contextRequest)
		{
			// Passes a null usemode, so the request keeps whatever UseMode it already has.
			return GetCount(predicate, null, contextRequest);
		}

		/// <summary>
		///  Get the count of the secCompAppBizObject collection by a filter
		/// </summary>
		/// <param name="predicate">filter</param>
		/// <remarks></remarks>
		/// <returns>
		///  Integer
		/// </returns>
		public int GetCount(string predicate)
		{
			// Fills the current User and Company before counting with no usemode.
			var cr = new ContextRequest();
			cr.User = My.Context.CurrentContext.User;
			cr.Company = My.Context.CurrentContext.Company;
			return GetCount(predicate, cr);
		}

		/// <summary>
		///  Get the count of the secCompAppBizObject collection by a filter
		/// </summary>
		/// <param name="predicate">filter</param>
		/// <remarks></remarks>
		/// <returns>
		///  Integer
		/// </returns>
		public int GetCount(string predicate, string usemode)
		{
			// Same as above, but it also passes the given usemode.
			var cr = new ContextRequest();
			cr.User = My.Context.CurrentContext.User;
			cr.Company = My.Context.CurrentContext.Company;
			return GetCount(predicate, usemode, cr);
		}

		/// <summary>
		///  Gets the count of secCompAppBizObject by filter
		/// </summary>
		/// <param name="predicate">predicate</param>
		/// <param name="usemode">usemode</param>
		/// <remarks></remarks>
		/// <returns>Integer</returns>
		public int GetCount(string predicate, string usemode, ContextRequest contextRequest)
		{
			// Count counterpart of the string funnel. It passes the computed attribute list and
			// otherwise empty or null arguments to the wider GetCount, using its own EFContext.
			using (var context = new EFContext())
			{
				var attributes = "PluralName|ModuleComputed";

				List<string> dinamicIncludes = new List<string>();

				string specificFilter = null;
				string specificPredicate = null;
				bool hasDynamic = false;
				string predicateString = null;
				string customPredicate = null;
				return GetCount(context, predicate, usemode, contextRequest, dinamicIncludes, specificFilter, predicateString, hasDynamic, specificPredicate, customPredicate, attributes);

			}
		}
		/// <summary>
		/// Obtiene la cantidad de secCompAppBizObject existentes
		/// </summary>
		/// <returns>
		/// Integer
		/// </returns>
		/// <remarks></remarks>
		public int GetCount()
		{
			// Counts through the lambda path with an always-true predicate, using the current User
			// and Company.
			return GetCount(p => true);
		}


		public void UpdateAssociation(string relation, string relationValue, string query, Guid[] ids, ContextRequest contextRequest)
		{
			// Loads the target items using the ids as ExtraParams. The module is looked up from
			// the "area" route or query value and is used only on the dotted branch.
			var collection = GetBy(query, null, null, null, null, null, contextRequest, ids);
			var module = Caching.SystemObjects.GetModuleByKey(Web.Utils.GetRouteDataOrQueryParam(contextRequest.ContextAccessor, "area"));
			foreach (var entity in collection)
			{
				Guid? value = null;
				if (!string.IsNullOrEmpty(relationValue))
				{
					// An empty relationValue leaves value null, which the branch without a dot
					// treats as clearing the relation. Any other text must parse as a Guid, or
					// Guid.Parse throws.
					value = Guid.Parse(relationValue);
				}
				// A dotted relation must have the form "Parent.Child|Name". The part before '|'
				// names a collection property and a property of its element type, and the part
				// after '|' names another property of that element. Without '|', index [1] throws.
				if (relation.Contains("."))
				{
					var relationArrayString = relation.Split(char.Parse("|"),StringSplitOptions.None);
					var relationparentChildArray = relationArrayString[0].Split(char.Parse("."), StringSplitOptions.None);
					var propertyParent = relationparentChildArray[0];
					var propertyChild = relationparentChildArray[1];
					var propertyChildName = relationArrayString[1];
					var propertyChildType = Entities.Utils.GetTypeFromList(entity.GetType().GetProperty(propertyParent));
					var propertyChildInstance = Activator.CreateInstance(propertyChildType);
					var childChildProperty = propertyChildInstance.GetType().GetProperty(propertyChild);
					var attrEntity = Common.Entities.Metadata.MetadataAttributes.GetMyAttribute<Common.Entities.Metadata.EntityInfoAttribute>(propertyChildType);
					var childChildNameProperty = propertyChildInstance.GetType().GetProperty(propertyChildName);

					// A new element is created only when both named properties exist and its type
					// has EntityInfoAttribute. Child receives this entity's key value, and Name
					// receives relationValue parsed as a Guid. The element is then created through
					// Apps.Integration using its static EntityName and EntitySetName fields.
					if (childChildProperty != null && attrEntity != null && childChildNameProperty != null)
					{
						var attrThis = Common.Entities.Metadata.MetadataAttributes.GetMyAttribute<Common.Entities.Metadata.EntityInfoAttribute>(entity.GetType());
						var parentValue = entity.GetType().GetProperty(attrThis.PropertyKeyName).GetValue(entity);
						if (parentValue != null)
						{
							childChildProperty.SetValue(propertyChildInstance, parentValue);
						}
						
						childChildNameProperty.SetValue(propertyChildInstance, Guid.Parse(relationValue));

						//Set Child
						var hoEntityName = propertyChildInstance.GetType().GetField("EntityName").GetValue(null);
						var hoEntitySetName = propertyChildInstance.GetType().GetField("EntitySetName").GetValue(null);
						Apps.Integration.CreateItemFromApp(hoEntityName.ToString(), hoEntitySetName.ToString(), module.ModuleNamespace, propertyChildInstance, contextRequest);

					}

				}
				else
				{
					// Without a dot, relation names a property whose type must have
					// EntityInfoAttribute. A new object holding only the key value is assigned, or
					// null when no value was given, and the entity is saved through Update.
					var property = entity.GetType().GetProperty(relation);
					var attrEntity = Common.Entities.Metadata.MetadataAttributes.GetMyAttribute<Common.Entities.Metadata.EntityInfoAttribute>(property.PropertyType);
					if (attrEntity != null)
					{
						var propertyChildInstance = Activator.CreateInstance(property.PropertyType);
						if (value.HasValue)
						{
							property.PropertyType.GetProperty(attrEntity.PropertyKeyName).SetValue(propertyChildInstance, value);
							entity.GetType().GetProperty(relation).SetValue(entity, propertyChildInstance);
						}
						else
						{
							entity.GetType().GetProperty(relation).SetValue(entity, null);
						}
						Update(entity, contextRequest);
					}
				}
			}
		}

		#endregion

		#region Private methods
		/// <summary>
		/// Changes requests only when UseMode is "all-catalogs". It then requires EntitySetName to
		/// be set and searches free text in PluralName, escaping it the same way as
		/// GetSpecificFilter. A null ContextRequest or any other mode leaves e unchanged.
		/// </summary>
		public void OnGettingCounting(object sender, BusinessRulesEventArgs<secCompAppBizObject> e)
		{
			if (e.ContextRequest != null)
			{
				if (e.ContextRequest.UseMode == "all-catalogs")
				{
					e.Filter.AppendFilter("EntitySetName != null");
					if (!string.IsNullOrEmpty(e.ContextRequest.FreeText))
					{
						e.AddQueryToFreeSearch("PluralName.Contains(\"" + e.ContextRequest.FreeText.Replace("\\", "\\\\").Replace("\"", "\\\"") + "\")");
					}
				}
			}
		}

        /// <summary>
        /// Tracks the work as a background process and loads the items for the given guids with
        /// secBusinessObject included, through the shared Instance. contextRequest must have a
        /// CurrentContext and a CustomQuery, because both are used before anything is loaded.
        /// </summary>
        public void RecalculateSpace(string query, Guid[] guids, ContextRequest contextRequest)
        {
            var bgProcess = contextRequest.CurrentContext.StartProcess("recalculate-space", "Recalculando espacio usado");
            try
            {
	            contextRequest.CustomQuery.ExtraParams = new object[]{guids};
                var collection = Instance.GetBy(query, contextRequest, "secBusinessObject");
                var totalCollection = collection.Count();
                var i = 1;
                // For each item, CalculateSpace and then CalculateTotals run with its business
                // object. Progress is reported as i * 100 / count in integer arithmetic, and an
                // empty result skips the loop, so no division by zero occurs.
                foreach (var item in collection)
                {
                    Statics.UseData.CalculateSpace(item.secBusinessObject, item, null, true, contextRequest);
                    Statics.UseData.CalculateTotals(item.secBusinessObject, item, null, true, contextRequest);
                    i++;
                    contextRequest.CurrentContext.AddProgressProcess(bgProcess.GuidProcess, i * 100 / totalCollection);
                }
                contextRequest.CurrentContext.FinishProcess(bgProcess, MessageResultTypes.Ok);
            }
            catch (Exception exc)
            {
                // Any failure ends the process with an Error result and the exception. It is not
                // thrown on to the caller.
                contextRequest.CurrentContext.FinishProcess(bgProcess, MessageResultTypes.Error, exc);
            }
        }

		#endregion

	}
}
