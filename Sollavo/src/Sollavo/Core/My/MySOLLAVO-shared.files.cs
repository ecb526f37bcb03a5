/*
 * Holds the per-request state handed to services: HTTP context, user, company, current context
 * info, query options, and the named objects and parameters that handlers read and write during an
 * action. Helpers inspect the request URL and path to tell which generated UI page or API
 * operation triggered the call. Others parse a "params" query value and write a replacement API
 * response into HttpContext.Items. The CopySafe overloads all lead to one method, which builds a
 * detached copy: parameter lists are new, context and company values are copied, and the user,
 * wrapper and HTTP context references are kept.
 */
using System;
using System.Collections.Generic;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc.Infrastructure;
using System.Linq;
using System.Runtime.Serialization;
using System.Threading;
using SOLLAVO.Core.Security.BusinessObjects;
using SOLLAVO.Core.BusinessObjects.Custom;
using SOLLAVO.Core.BusinessObjects.Resources;
using System.Collections.Concurrent;
using SOLLAVO.Core.Entities;
using SOLLAVO.Core.Common.Entities;
using SOLLAVO.Core.Web;
using NameValue = SOLLAVO.Core.Entities.NameValue;


namespace SOLLAVO.Core.My
{
    [DataContract, System.Serializable]
    public class ContextRequest
    {


        #region "Preintegracion"


        public bool PreventInterceptors { get; set; }

        public bool Cacheable
        {
            get; set;
        }

        /// <summary>
        /// Filled on demand by GetExtraParam from the query string. A CopySafe copy starts with an
        /// empty list, so each copy parses the query again.
        /// </summary>
        private List<KeyValuePair<string, string>> ExtraParams { get; set; }

        /// <summary>
        /// Parses the "params" query value only while the list is empty and a CurrentContext is
        /// set, so the first successful parse serves later calls. Entries are split on ';', and
        /// each entry containing ':' becomes a key and value. For example, "a:1;b;c:2:3" gives
        /// (a,1) and (c,2): "b" is dropped, and so is anything after a second colon. Lookup is
        /// case-sensitive and returns the first matching key's value, or null when none matches.
        /// </summary>
        public string GetExtraParam(string name)
        {

            string result = null;

            if (ExtraParams.Count == 0 && HttpContext != null && HttpContext.Request != null)
            {
                if (CurrentContext != null)
                {
                    if (!string.IsNullOrEmpty(HttpContext.Request.Query["params"].FirstOrDefault()))
                    {
                        if (ExtraParams.Count == 0)
                        {
                            string[] prmts = HttpContext.Request.Query["params"].FirstOrDefault().Split(char.Parse(";"));
                            foreach (string param in prmts)
                            {
                                if (param.Contains(":"))
                                {
                                    ExtraParams.Add(new KeyValuePair<string, string>(param.Split(char.Parse(":"))[0], param.Split(char.Parse(":"))[1]));
                                }
                            }
                        }
                    }
                }
            }

            KeyValuePair<string, string> extraParam = ExtraParams.FirstOrDefault(p => p.Key == name);

            // A missing key yields the default pair, whose key and value are null; parsed pairs
            // never equal it, so this comparison detects absence.
            if (!extraParam.Equals(default(KeyValuePair<string, string>)))
            {
                result = extraParam.Value;
            }

            return result;

        }

        /// <summary>
        /// Updates the value of the first parameter with this name, or appends a new one, so
        /// repeated calls with one name keep a single entry.
        /// </summary>
        public void SetParam(string name, System.Object value)
        {
            CustomParam customParam = CustomParams.FirstOrDefault(p => p.Name == name);
            if (customParam == null)
            {
                customParam = new CustomParam();
                customParam.Name = name;
                customParam.Value = value;
                CustomParams.Add(customParam);
            }
            else
            {
                CustomParams.FirstOrDefault(p => p.Name == name).Value = value;
            }
        }


        /// <summary>
        /// Returns null both for a missing name and for a stored null value, so callers cannot tell
        /// these two cases apart.
        /// </summary>
        public System.Object GetParam(string name)
        {
            CustomParam customParam = CustomParams.FirstOrDefault(p => p.Name == name);
            if (customParam != null)
            {
                return customParam.Value;
            }
            else
            {
                return null;
            }
        }



        /// <summary>
        /// Set from the creating thread in the constructor, and set to the copying thread by
        /// CopySafe.
        /// </summary>
        public int ThreadID { get; set; }


        /// <summary>
        /// Every list and the CustomQuery start non-null, so callers can add to them without
        /// checks. CurrentContext, HttpContext and UseMode start null.
        /// </summary>
        public ContextRequest()
        {
            ThreadID = Thread.CurrentThread.ManagedThreadId;
            UseMode = null;
            ExtraParams = new List<KeyValuePair<string, string>>();
            CustomQuery = new CustomQuery();
            CustomParams = new List<CustomParam>();
            Objects = new List<NameValue>();


        }



        /// <summary>
        /// Name Key of Current Entity for IEntityNameHResolver
        /// </summary>
        /// <remarks></remarks>
        public string EntityNameKey { get; set; }

        #region "Type Entity"

        /// <summary>
        /// Type (Class) of Entity for EntityType
        /// </summary>
        /// <remarks></remarks>
        public System.Type EntityType { get; set; }

        #endregion


        #region "Objetos"

        /// <summary>
        /// Objects passed to context request entity
        /// </summary>
        /// <remarks>Manage the state of Objects in the Action along the context</remarks>
        public List<NameValue> Objects { get; set; }
        /// <summary>
        /// Returns the value of the first entry whose Name matches, or null when there is no match
        /// or the stored value is null.
        /// </summary>
        public object GetObject(string idObject)
        {
            object result = null;
            var val = Objects.FirstOrDefault(p => p.Name == idObject);
            if (val != null)
            {
                result = val.Value;
            }
            return result;
        }

        /// <summary>
        /// Overwrites the first entry with this name in place, or adds a new entry.
        /// BuildContextRequestCopySafe shares the Objects list, so a write here is also visible
        /// through such copies.
        /// </summary>
        public void SetObject(string idObject, object value)
        {
            var objVal = Objects.FirstOrDefault(p => p.Name == idObject);
            if (objVal != null)
            {
                objVal.Value = value;
            }
            else
            {
                Objects.Add(new NameValue
                {
                    Name = idObject,
                    Value = value
                });

            }
        }
        #endregion

        /// <summary>
        /// Rebuilds the URL from scheme, host name, path and query. The port is not carried over,
        /// so the result uses the scheme's default port. HttpContext must be set before calling.
        /// </summary>
        private Uri GetAbsoluteUri()
        {
            var request = HttpContext.Request;

            var uriBuilder = new UriBuilder()
            {
                Scheme = request.Scheme,
                Host = request.Host.Host,
                Path = request.Path.ToString(),
                Query = request.QueryString.ToString()
            };
            return uriBuilder.Uri;
        }

        public List<CustomParam> CustomParams { get; set; }

        #endregion


        #region "Implementacion"


        /// <summary>
        /// Matches "EditGen" anywhere in the rebuilt URL, including the query, with an ordinal
        /// case-sensitive test. For example, "/Customers/EditGen/5" gives true and
        /// "/customers/editgen/5" gives false.
        /// </summary>
        public bool IsForUIEdit()
        {
            var isForUIEdit = false;

            if (HttpContext != null && HttpContext.Request != null && GetAbsoluteUri().ToString().Contains("EditGen"))
            {
                isForUIEdit = true;
            }
            return isForUIEdit;
        }

        /// <summary>
        /// Uses the same substring test as IsForUIEdit, looking for "CreateGen".
        /// </summary>
        public bool IsForUICreate()
        {
            var result = false;

            if (HttpContext != null && HttpContext.Request != null && GetAbsoluteUri().ToString().Contains("CreateGen"))
            {
                result = true;
            }
            return result;
        }

        /// <summary>
        /// Uses the same substring test as IsForUIEdit, looking for "DetailsGen".
        /// </summary>
        public bool IsForUIDetails()
        {
            var result = false;

            if (HttpContext != null && HttpContext.Request != null && GetAbsoluteUri().ToString().Contains("DetailsGen"))
            {
                result = true;
            }
            return result;
        }

        /// <summary>
        /// Passes no second request, so only this instance's "ui" custom parameter decides the
        /// result.
        /// </summary>
        public bool IsExtraDataFromUI(string entityName)
        {
            return IsExtraDataFromUI(entityName, null);
        }

        /// <summary>
        /// The passed request's ApiWrapper.UIEntity is checked first. Failing that, the "ui"
        /// parameter stored on this instance through SetParam must equal the entity name when
        /// converted to text.
        /// </summary>
        public bool IsExtraDataFromUI(string entityName, ContextRequest contextRequest)
        {
            var isExtraDataFromUI = false;

            if (contextRequest != null && contextRequest.ApiWrapper != null && contextRequest.ApiWrapper.UIEntity == entityName)
            {
                isExtraDataFromUI = true;
            }
            else
            {
                if (CustomParams.Exists(p => p.Name == "ui"))
                {
                    if (CustomParams.First(p => p.Name == "ui").Value.ToString() == entityName)
                    {
                        isExtraDataFromUI = true;
                    }
                }
            }
            return isExtraDataFromUI;
        }

        /// <summary>
        /// Compares the whole "actionKey" query value with the given key, unlike the URL substring
        /// tests around it.
        /// </summary>
        public bool IsActionExecuting(string actionKey)
        {
            var actionExecuting = false;
            if (HttpContext != null && HttpContext.Request != null && HttpContext.Request.Query["actionKey"] == actionKey)
            {
                actionExecuting = true;
            }
            return actionExecuting;
        }

        /// <summary>
        /// Uses the same substring test as IsForUIEdit, looking for "GetSummaryOperation".
        /// </summary>
        public bool IsGetOperation()
        {
            var result = false;

            if (HttpContext != null && HttpContext.Request != null && GetAbsoluteUri().ToString().Contains("GetSummaryOperation"))
            {
                result = true;
            }
            return result;
        }


        /// <summary>
        /// Returns false at once unless the passed request is an API request. Otherwise it compares
        /// the last two path segments with the expected entity set and operation name. For
        /// "/api/Customers/GetCount", splitting on '/' gives "", "api", "Customers", "GetCount", so
        /// UIActions.Count with entitySetName "Customers" returns true. List and GetForDetails both
        /// match "Get", and actions absent from the switch return false.
        /// </summary>
        public bool IsFromUI(string entitySetName, UIActions action, ContextRequest contextRequest)
        {
            var _headDataFromUI = false;
            var _isFromUI = false;

            if (!contextRequest.IsApiRequest)
            {
                return false;
            }

            try
            {
                if (HttpContext != null && HttpContext.Request != null)
                {
                    _headDataFromUI = true;
                }
            }
            catch (Exception)
            {
            }

            if (_headDataFromUI)
            {
                if (HttpContext != null && HttpContext.Request != null)
                {
                    var entityName = HttpContext.Request.Path.Value.Split(char.Parse("/")).Last(); //para el caso en que sea get create update delete count

                    // For a single-segment path such as "/Get", the split gives two parts, index
                    // Length - 2 is 0, and the set name is the empty string.
                    var entitySetNameUI = HttpContext.Request.Path.Value.Split(char.Parse("/"))[HttpContext.Request.Path.Value.Split(char.Parse("/")).Length - 2]; //el nombre del entityset

                    switch (action)
                    {
                        case UIActions.List:
                            if (entitySetNameUI == entitySetName && entityName == "Get")
                            {
                                _isFromUI = true;
                            }

                            break;

                        case UIActions.Count:
                            if (entitySetNameUI == entitySetName && entityName == "GetCount")
                            {
                                _isFromUI = true;
                            }
                            break;
                        case UIActions.AddingRelation:
                            if (entitySetNameUI == entitySetName && entityName == "AddRelation")
                            {
                                _isFromUI = true;
                            }
                            break;
                        case UIActions.GetForDetails:
                            if (entitySetNameUI == entitySetName && entityName == "Get")
                            {
                                _isFromUI = true;
                            }
                            break;
                        case UIActions.Updating:
                            if (entitySetNameUI == entitySetName && entityName == "Update")
                            {
                                _isFromUI = true;
                            }

                            break;
                        case UIActions.Deleting:
                            if (entitySetNameUI == entitySetName && entityName == "Delete")
                            {
                                _isFromUI = true;
                            }
                            break;
                        case UIActions.Creating:
                            if (entitySetNameUI == entitySetName && entityName == "Create")
                            {
                                _isFromUI = true;
                            }

                            break;
                    }
                }
            }
            return _isFromUI;
        }

        /// <summary>
        /// Always returns false, whatever the request holds.
        /// </summary>
        public bool IsForUIEditOrDetails()
        {
            return false;
        }

        /// <summary>
        /// Every CopySafe overload ends in the three-argument version. This one asks for no
        /// computed fields, no field list and interceptors enabled.
        /// </summary>
        public ContextRequest CopySafe()
        {
            return CopySafe(false);
        }

        public ContextRequest CopySafe(bool getAllComputedFields)
        {
            return CopySafe(getAllComputedFields, default(string), false);
        }

        public ContextRequest CopySafe(bool getAllComputedFields, bool preventInterceptors)
        {
            return CopySafe(false, default(string), preventInterceptors);
        }

        /// <summary>
        /// fields is a comma-separated list of property names and is passed on as given.
        /// </summary>
        public ContextRequest CopySafe(string fields)
        {
            return CopySafe(false, fields, false);
        }

        /// <summary>
        /// Builds a detached copy. CurrentContextInfo and Company are rebuilt from six of their
        /// values each. CustomParams, ExtraParams and CustomQuery start empty, while ApiWrapper,
        /// HttpContext and User keep the same references. Objects, EntityType, IsApiRequest,
        /// EntityNameKey, Module, Language and Cacheable are not carried over and keep their
        /// defaults, and OverrideApp is set to null.
        /// </summary>
        public ContextRequest CopySafe(bool getAllComputedFields, string fields, bool preventInterceptors)
        {
            var _with3 = new ContextRequest();

            _with3.FreeText = null;
            _with3.ExtraParams = new List<KeyValuePair<string, string>>();
            if (CurrentContext != null)
            {
                _with3.CurrentContext = new CurrentContextInfo
                {
                    ApplicationHome = CurrentContext.ApplicationHome,
                    Company = CurrentContext.Company,
                    Language = CurrentContext.Language,
                    User = CurrentContext.User,
                    ApplicationPath = CurrentContext.ApplicationPath,
                    CentralRepositoryPath = CurrentContext.CentralRepositoryPath
                };
            }
            _with3.CustomParams = new List<CustomParam>();
            _with3.CustomQuery = new CustomQuery();

            if (getAllComputedFields == true)
            {
                _with3.CustomQuery.GetAComputedFields = true;
            }

            if (fields != null)
            {
                // Names are added without trimming, so "Name, Code" adds "Name" and " Code" with
                // its leading space.
                foreach (var fld in fields.Split(char.Parse(",")))
                {
                    _with3.CustomQuery.SpecificProperties.Add(fld);
                }
            }

            _with3.PreventInterceptors = preventInterceptors;
            _with3.ApiWrapper = this.ApiWrapper;
            _with3.HttpContext = HttpContext;
            _with3.OverrideApp = null;
            _with3.ThreadID = Thread.CurrentThread.ManagedThreadId;
            _with3.UseMode = this.UseMode;
            _with3.User = User;
            if (this.Company != null)
            {
                var thisCompany = new secCompany();

                thisCompany.GuidCompany = this.Company.GuidCompany;
                thisCompany.CustomDomain = this.Company.CustomDomain;
                thisCompany.CustomEmailSender = this.Company.CustomEmailSender;
                thisCompany.Name = this.Company.Name;
                thisCompany.NameKey = this.Company.NameKey;
                // Parent is assigned directly rather than rebuilt like the company itself.
                thisCompany.Parent = this.Company.Parent;

                _with3.Company = thisCompany;
            }

            return _with3;

        }


        public ApiWrapper ApiWrapper { get; set; }

        /// <summary>
        /// To check if is a call from webapi to load data
        /// </summary>
        /// <value></value>
        /// <returns></returns>
        /// <remarks></remarks>

        public bool IsApiRequest { get; set; }

        #region "web context"

        public IHostingEnvironment Hosting { get; set; }

        public IActionContextAccessor ContextAccessor { get; set; }

        /// <summary>
        /// A copy of HttpContext Object
        /// </summary>
        /// <value></value>
        /// <returns></returns>
        /// <remarks>This property is used in web.
        /// To get the property HttpContext.Current must be called in the begining of controller</remarks>
        public HttpContext HttpContext { get; set; }

        public void ReplaceApiResponse(string status, string reason, string message, object data)
        {
            ReplaceApiResponse(status, reason, message, data, false);
        }


        /// <summary>
        /// Stores the wrapper under the "api-response" key of HttpContext.Items for the current
        /// request, replacing any earlier one. The serialized flag is set to true or cleared to
        /// null, so a flag left by an earlier call does not linger. HttpContext must be set.
        /// </summary>
        public void ReplaceApiResponse(string status, string reason, string message, object data, bool isSerialized)
        {
            ApiWrapperResponse wrapper = new ApiWrapperResponse();
            wrapper.data = data;
            wrapper.message = message;
            wrapper.reason = reason;
            wrapper.status = status;

            HttpContext.Items["api-response"] = wrapper;

            if (isSerialized)
            {
                HttpContext.Items["api-response-isserialized"] = true;
            }
            else
            {
                HttpContext.Items["api-response-isserialized"] = null;
            }
        }


        #endregion

        #region Local

        /// <summary>
        /// True when the host text, port included, contains "local" in that exact casing. For
        /// example, "localhost:5000" and "app.local" both give true.
        /// </summary>
        public bool IsLocalMode
        {
            get
            {
                if (HttpContext != null)
                {
                    if (HttpContext.Request.Host.Value.Contains("local"))
                    {
                        return true;
                    }

                }

                return false;

            }
        }


        #endregion

        /// <summary>
        /// The information when request the service
        /// </summary>
        /// <value></value>
        /// <returns></returns>
        /// <remarks></remarks>
        [DataMember]
        public CurrentContextInfo CurrentContext { get; set; }

        /// <summary>
        /// To have more control in how make the query and have data in result
        /// </summary>
        /// <value></value>
        /// <returns></returns>
        /// <remarks></remarks>
        [DataMember]
        public CustomQuery CustomQuery { get; set; }

        /// <summary>
        /// To determinate in which application(Web,Windows, etc) is going to use the service
        /// </summary>
        /// <value></value>
        /// <returns></returns>
        /// <remarks></remarks>

        [DataMember]
        public string UseMode { get; set; }

        /// <summary>
        /// To use a diferent User Interface system, this will convert integration into direct
        /// </summary>
        /// <value></value>
        /// <returns></returns>
        /// <remarks></remarks>
        public string OverrideApp { get; set; }

        private string _Language;
        /// <summary>
        ///  The current Language
        /// </summary>
        /// <value></value>
        /// <returns></returns>
        /// <remarks></remarks>
        public string Language
        {
            get
            {
                return _Language;
            }
            set
            {
                _Language = value;
            }
        }

        private SOLLAVO.Core.Security.BusinessObjects.secCompany _Company;
        /// <summary>
        ///  The current Company
        /// </summary>
        /// <value></value>
        /// <returns></returns>
        /// <remarks></remarks>
        public SOLLAVO.Core.Security.BusinessObjects.secCompany Company
        {
            get
            {
                return _Company;
            }
            set
            {
                _Company = value;
            }
        }

        /// <summary>
        ///  The current User
        /// </summary>
        /// <value></value>
        /// <returns></returns>
        /// <remarks></remarks>
        public SOLLAVO.Core.Security.BusinessObjects.secUser User { get; set; }

        /// <summary>
        ///  The current Module
        /// </summary>
        /// <value></value>
        /// <returns></returns>
        /// <remarks></remarks>
        public SOLLAVO.Core.Security.BusinessObjects.secModule Module { get; set; }

        /// <summary>
        /// A free text usefull for present messages in server process
        /// </summary>
        /// <value></value>
        /// <returns></returns>
        /// <remarks></remarks>
        public string FreeText { get; set; }
        #endregion



    }
}
