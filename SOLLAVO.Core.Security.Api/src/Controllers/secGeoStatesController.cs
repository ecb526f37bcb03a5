/*
 * Serves geographic state records through an ASP.NET Core API in the SOLLAVOCoreSecurity area,
 * converting between secGeoStateModel view models and secGeoState business objects handled by
 * secGeoStatesBR.Instance. The Api* overrides unwrap a request, convert models with
 * GetBusinessObject, call the business layer and wrap the outcome through ResolveApiResponse, and
 * REST and non-REST callers get different success and error shapes. Reads go through GetByForShow
 * or GetByKey, which Bind each business object into a model. List reads then pass through
 * GetContextModel and Showing, which build the UI model and set which properties are visible.
 * GetProperties builds the property definitions on its first call and caches them in _properties,
 * so later visibility changes act on those same objects. Several overrides only forward to partial
 * hooks that other parts of the class may implement.
 */
using Microsoft.AspNetCore.Mvc;
using System;
using System.Collections.Generic;
using System.Linq;
using SOLLAVO.Core.Data;
using SOLLAVO.Core.Entities;
using SOLLAVO.Core.My;
using SOLLAVO.Core.Security;
using SOLLAVO.Core.Security.Api.Models.secGeoStates;
using SOLLAVO.Core.Security.BusinessObjects;
using SOLLAVO.Core.Security.BR;
using SOLLAVO.Core.Api;
using SOLLAVO.Core.Api.Controllers;
using SOLLAVO.Core.Api.Models;
using System.Web;
using System.IO;
using Newtonsoft.Json;
namespace SOLLAVO.Core.Security.Api.Controllers
{
[Area("SOLLAVOCoreSecurity")]
[Route("[area]/[controller]")]
[ApiController]
public partial class secGeoStatesController : ControllerBase<secGeoStateModel>
{
[ApiExplorerSettings(IgnoreApi = true)]
protected override void OnVirtualFilterShowing(object sender, MyEventArgs<UIModel<secGeoStateModel>> e)
{
}

/// <summary>
/// Each of these partial hooks is called by the matching OnVirtual override below. If no other part
/// of the class implements one, the compiler drops the call and that override does nothing.
/// </summary>
partial void OnExportActionsCreated(object sender, MyEventArgs<UIModel<secGeoStateModel>> e);
[ApiExplorerSettings(IgnoreApi = true)]
protected override void OnVirtualExportActionsCreated(object sender, MyEventArgs<UIModel<secGeoStateModel>> e)
{
OnExportActionsCreated(sender, e);
}

partial void OnDownloading(object sender, MyEventArgs<ContextActionModel<secGeoStateModel>> e);
[ApiExplorerSettings(IgnoreApi = true)]
protected override void OnVirtualDownloading(object sender, MyEventArgs<ContextActionModel<secGeoStateModel>> e)
{
OnDownloading(sender, e);
}

partial void OnShowing(object sender, MyEventArgs<UIModel<secGeoStateModel>> e);
[ApiExplorerSettings(IgnoreApi = true)]
protected override void OnVirtualShowing(object sender, MyEventArgs<UIModel<secGeoStateModel>> e)
{
OnShowing(sender, e);
}

partial void OnLayoutSettings(object sender, MyEventArgs<UIModel<secGeoStateModel>> e);
[ApiExplorerSettings(IgnoreApi = true)]
protected override void OnVirtualUISettings(object sender, MyEventArgs<UIModel<secGeoStateModel>> e)
{
OnLayoutSettings(sender, e);
}

[ApiExplorerSettings(IgnoreApi = true)]
protected override bool? OnAuthorizationBase(AuthorizationEventArgs e)
{
// Returns the verdict already carried in the event args and adds no checks of its own.
return e.ValidResult;
}

/// <summary>
/// Creates one record and picks the payload from data.ReturnType. Null gives a success envelope
/// with no data, "key" gives only the new model's Id, and any other value, such as "full", gives
/// the whole model.
/// </summary>
[ApiExplorerSettings(IgnoreApi = true)]
protected override ActionResult ApiCreateGen(ApiWrapperCreate<secGeoStateModel> data, ContextRequest contextRequest)
{
secGeoState model = secGeoStatesBR.Instance.Create(data.Item.GetBusinessObject(), contextRequest);

if (data.ReturnType != null)
{
// The output model is built from the object that Create returned, not from data.Item.
secGeoStateModel modelOut = new secGeoStateModel(model);

if (data.ReturnType == "key")
return ResolveApiResponse("success", null, null, modelOut.Id);
else
return ResolveApiResponse("success", null, null, modelOut);
}
else
return ResolveApiResponse("success", null, null, null);
}


/// <summary>
/// Converts every item first and hands the whole list to a single CreateBulk call. Unlike the
/// single create, it ignores ReturnType and on success answers with an empty envelope.
/// </summary>
[ApiExplorerSettings(IgnoreApi = true)]
protected override ActionResult ApiCreateBulkGen(ApiWrapperCreate<secGeoStateModel> data, ContextRequest contextRequest)
{
List<secGeoState> businessObjects = new List<secGeoState>();

foreach (secGeoStateModel model in data.Items)
{
businessObjects.Add(model.GetBusinessObject());
}

secGeoStatesBR.Instance.CreateBulk(businessObjects, contextRequest);
return ResolveApiResponse("success", null, null, null);
}

[ApiExplorerSettings(IgnoreApi = true)]
protected override ActionResult ApiGetByJson(string filter, int? pageSize, int? page, string orderBy, string orderDir, ContextRequest contextRequest, object[] extraParams)
{
  return GetByJson(filter, pageSize, page, orderBy, orderDir, contextRequest, extraParams);
}
[ApiExplorerSettings(IgnoreApi = true)]
protected ActionResult GetByJson(string filter, int? pageSize, int? page, string orderBy, string orderDir, ContextRequest contextRequest, object[] extraParams)
{
// A context missing its Company or User is replaced as a whole by GetContextRequest, so a partly
// filled context passed in is discarded rather than completed.
if (contextRequest == null || contextRequest.Company == null || contextRequest.User == null)
contextRequest = GetContextRequest();

// Non-REST callers get exceptions thrown to them. REST callers instead get a JSON body with result
// "error" and a generic error message.
if (!IsRESTRequest)
return GetByJsonBase(filter, pageSize, page, orderBy, orderDir, contextRequest, extraParams);

try
{
return GetByJsonBase(filter, pageSize, page, orderBy, orderDir, contextRequest, extraParams);
}
catch (Exception)
{
return Json(new { result = "error", origin = "exception", message = "An error occurred while processing the request." });
}
}

[ApiExplorerSettings(IgnoreApi = true)]
protected override ActionResult ApiGetByCount(string filter, ContextRequest contextRequest)
{
  // Returns the number of records matching filter as the data of a success envelope.
  int count = secGeoStatesBR.Instance.GetCount(filter, contextRequest);
return ResolveApiResponse("success", null, null, count);
}

[ApiExplorerSettings(IgnoreApi = true)]
protected override ActionResult ApiGetByKeyJson(string id, ContextRequest contextRequest)
{
  // dec is true here, so id must already be plain GUID text. A missing record yields a success
  // envelope whose data is null.
  secGeoStateModel model = GetByKey(id, contextRequest, true);
return ResolveApiResponse("success", null, null, model);
}

[ApiExplorerSettings(IgnoreApi = true)]
protected override ActionResult ApiDeleteGen(List<secGeoStateModel> models, ContextRequest contextRequest)
{
// Models are converted before the try block, so an exception from GetBusinessObject escapes
// instead of producing the error responses below. All items go to one Delete call.
List<secGeoState> businessObjects = new List<secGeoState>();
foreach (secGeoStateModel model in models)
{
businessObjects.Add(model.GetBusinessObject());
}

try
{
secGeoStatesBR.Instance.Delete(businessObjects, contextRequest);
// The success shape depends on the caller: REST requests get the standard envelope, and others get
// the plain text "ok".
if (IsRESTRequest)
return ResolveApiResponse("success", null, null, null);
else
return Content("ok");
}
catch (Exception)
{
// REST callers get the standard error envelope. Other callers get a generic error message as a bare
// JSON string.
if (IsRESTRequest)
return ResolveApiResponse("error", "exception", "An error occurred while processing the request.", null);
else
return Json("An error occurred while processing the request.");
}
}

[ApiExplorerSettings(IgnoreApi = true)]
protected override ActionResult ApiUpdateGen(List<secGeoStateModel> models, ContextRequest contextRequest)
{

// As in delete, conversion happens outside the try block, so conversion failures are not turned
// into the error responses.
List<secGeoState> businessObjects = new List<secGeoState>();
foreach (secGeoStateModel model in models)
{
businessObjects.Add(model.GetBusinessObject());
}

try
{
// A non-empty SpecificProperties list selects UpdateAgile for every item, and otherwise Update is
// used; the choice is made once for the whole batch. Items are sent one at a time, so an exception
// stops the loop, later items are never sent, and earlier calls have already run.
if (contextRequest.CustomQuery.SpecificProperties.Count() > 0)
{
foreach (secGeoState businessObject in businessObjects)
{
                        
secGeoStatesBR.Instance.UpdateAgile(businessObject, contextRequest);
}
}
else
{
foreach (secGeoState businessObject in businessObjects)
{
                        
secGeoStatesBR.Instance.Update(businessObject, contextRequest);
}
}

if (IsRESTRequest)
return ResolveApiResponse("success", null, null, null);
else
return Content("ok");
}
catch (Exception)
{
if (IsRESTRequest)
return ResolveApiResponse("error", "exception", "An error occurred while processing the request.", null);
else
return Json("An error occurred while processing the request.");
}
}



//------------------
//Authorization Code
//------------------
partial void GlobalValidations(secGeoStateModel model);
private void Validations(secGeoStateModel model)
{
GlobalValidations(model);
}

[ApiExplorerSettings(IgnoreApi = true)]
public object Authorization(object context)
{
return context;
}


//-----------
//API Methods
//-----------
[ApiExplorerSettings(IgnoreApi = true)]
public List<secGeoStateModel> GetAll()
{
  // Builds a fresh context with no company or user, ordered by Name ascending, and passes an empty
  // filter. Unlike GetByForShow it skips the UI model and returns bare models.
  ContextRequest contextRequest = new ContextRequest();
  contextRequest.CustomQuery = new CustomQuery();
  contextRequest.CustomQuery.OrderBy = "Name";
  contextRequest.CustomQuery.SortDirection = SortDirection.Ascending;

  List<secGeoState> list = secGeoStatesBR.Instance.GetBy("", contextRequest);
  List<secGeoStateModel> modelList = new List<secGeoStateModel>();
  secGeoStateModel model = null;

  foreach (secGeoState item in list)
  {
    model = new secGeoStateModel();
    model.Bind(item);
    modelList.Add(model);
  }

  return modelList;
}


[ApiExplorerSettings(IgnoreApi = true)]
protected override List<PropertyDefinition> GetProperties(UIModel uiModel, params string[] specificProperties)
{
// Shortcut for the full overload, with decripted false and no id.
return GetProperties(uiModel, false, null, specificProperties);
}


[ApiExplorerSettings(IgnoreApi = true)]
protected override List<PropertyDefinition> GetProperties(UIModel uiModel, bool decripted, Guid? id, params string[] specificProperties)
{
//Validate specificProperties
bool allProperties = true;
// allProperties stays true when specificProperties is null or empty, and then every definition
// below is added. Otherwise only definitions whose PropertyName appears in the array are added,
// matched exactly and case-sensitively. For example, {"Name","Code"} yields just the Name and Code
// definitions.
if (specificProperties != null && specificProperties.Length > 0)
allProperties = false;
List<CustomProperty> customProperties = new List<CustomProperty>();
// Definitions are built only on the first call and cached in _properties. Later calls return that
// same list whatever uiModel, decripted, id or specificProperties they pass, so a narrow first
// call fixes the narrow list for this controller instance.
if (_properties == null)
{
List<PropertyDefinition> propertiesTemp = new List<PropertyDefinition>();
string paramId = GetRouteDataOrQueryParam("id");
if (paramId != null)
{
if (!decripted)
paramId = SOLLAVO.Core.Entities.Utils.GetPropertyKey(paramId.Replace("-", "/"), "GuidState");  //Pk
else
{
if (id != null) paramId = id.ToString();
}
}

#region Edit Fields
bool valid = true;
bool ignore = false;
if (!(uiModel.ContextType != UIModelContextTypes.Create && uiModel.ContextType != UIModelContextTypes.CreateShow) ||
uiModel.ContextType == UIModelContextTypes.PrimerHeader) ignore = true;

// Each block resets valid from allProperties. The || short-circuits before Contains, so a null
// specificProperties array is never read.
valid = allProperties;
if (valid || specificProperties.Contains("Name"))
{
customProperties = new List<CustomProperty>();
{
}

// Name is the only required default property, is limited to 300 characters, and is made visible in
// Show mode by GetContextModel.
propertiesTemp.Add(new PropertyDefinition { Order = 100, CustomProperties = customProperties, PropertyName = "Name", MaxLength = 300, IsRequired = true, IsDefaultProperty = true, SortBy = "Name", TypeName = "String", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/"} );
}
valid = allProperties;
if (valid || specificProperties.Contains("OtherNames"))
{
customProperties = new List<CustomProperty>();
{
}

propertiesTemp.Add(new PropertyDefinition { Order = 101, CustomProperties = customProperties, PropertyName = "OtherNames", MaxLength = 500, Nullable = true, IsDefaultProperty = false, SortBy = "OtherNames", TypeName = "String", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/"} );
}
valid = allProperties;
if (valid || specificProperties.Contains("Code"))
{
customProperties = new List<CustomProperty>();
{
}

propertiesTemp.Add(new PropertyDefinition { Order = 102, CustomProperties = customProperties, PropertyName = "Code", MaxLength = 4, Nullable = true, IsDefaultProperty = false, SortBy = "Code", TypeName = "String", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/"} );
}
valid = allProperties;
if (valid || specificProperties.Contains("GuidCountry"))
{
customProperties = new List<CustomProperty>();
{
}

// GuidCountry is flagged IsForeignKey, which keeps it out of the unhiding done for Create and
// CreateShow in GetContextModel. The secGeoCountry definition below describes the same link as a
// dropdown keyed on GuidCountry.
propertiesTemp.Add(new PropertyDefinition { Order = 103, CustomProperties = customProperties, PropertyName = "GuidCountry", MaxLength = 0, IsForeignKey = true, Nullable = true, IsDefaultProperty = false, SortBy = "GuidCountry", TypeName = "Guid", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/"} );
}
valid = allProperties;
if (valid || specificProperties.Contains("GuidState"))
{
customProperties = new List<CustomProperty>();
{
}

// GuidState is the primary key named in uiModel.PropertyKeyName and starts hidden. Create excludes
// PrimaryKey from unhiding, while Show makes it visible explicitly.
propertiesTemp.Add(new PropertyDefinition { Order = 104, CustomProperties = customProperties, PropertyName = "GuidState", MaxLength = 0, IsHidden = true, IsRequired = true, SystemProperty = SystemProperties.PrimaryKey, IsDefaultProperty = false, SortBy = "GuidState", TypeName = "Guid", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/"} );
}
valid = allProperties;
if (valid || specificProperties.Contains("GeonameId"))
{
customProperties = new List<CustomProperty>();
{
}

propertiesTemp.Add(new PropertyDefinition { Order = 105, CustomProperties = customProperties, PropertyName = "GeonameId", MaxLength = 0, Nullable = true, IsDefaultProperty = false, SortBy = "GeonameId", TypeName = "Int32", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/"} );
}
valid = allProperties;
if (valid || specificProperties.Contains("Asciiname"))
{
customProperties = new List<CustomProperty>();
{
}

propertiesTemp.Add(new PropertyDefinition { Order = 106, CustomProperties = customProperties, PropertyName = "Asciiname", MaxLength = 200, Nullable = true, IsDefaultProperty = false, SortBy = "Asciiname", TypeName = "String", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/"} );
}
valid = allProperties;
if (valid || specificProperties.Contains("Latitude"))
{
customProperties = new List<CustomProperty>();
{
}

propertiesTemp.Add(new PropertyDefinition { Order = 107, CustomProperties = customProperties, PropertyName = "Latitude", MaxLength = 0, Nullable = true, IsDefaultProperty = false, SortBy = "Latitude", TypeName = "Double", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/"} );
}
valid = allProperties;
if (valid || specificProperties.Contains("Longitude"))
{
customProperties = new List<CustomProperty>();
{
}

propertiesTemp.Add(new PropertyDefinition { Order = 108, CustomProperties = customProperties, PropertyName = "Longitude", MaxLength = 0, Nullable = true, IsDefaultProperty = false, SortBy = "Longitude", TypeName = "Double", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/"} );
}
valid = allProperties;
if (valid || specificProperties.Contains("Timezone"))
{
customProperties = new List<CustomProperty>();
{
}

propertiesTemp.Add(new PropertyDefinition { Order = 109, CustomProperties = customProperties, PropertyName = "Timezone", MaxLength = 40, Nullable = true, IsDefaultProperty = false, SortBy = "Timezone", TypeName = "String", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/"} );
}
valid = allProperties;
if (valid || specificProperties.Contains("ModificationDate"))
{
customProperties = new List<CustomProperty>();
{
}

propertiesTemp.Add(new PropertyDefinition { Order = 110, CustomProperties = customProperties, PropertyName = "ModificationDate", MaxLength = 0, Nullable = true, IsDefaultProperty = false, SortBy = "ModificationDate", TypeName = "DateTime", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/"} );
}
valid = allProperties;
if (valid || specificProperties.Contains("SyncDate"))
{
customProperties = new List<CustomProperty>();
{
}

propertiesTemp.Add(new PropertyDefinition { Order = 111, CustomProperties = customProperties, PropertyName = "SyncDate", MaxLength = 0, Nullable = true, IsDefaultProperty = false, SortBy = "SyncDate", TypeName = "DateTime", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/"} );
}
valid = allProperties;
if (valid || specificProperties.Contains("Children"))
{
customProperties = new List<CustomProperty>();
{
}

propertiesTemp.Add(new PropertyDefinition { Order = 112, CustomProperties = customProperties, PropertyName = "Children", MaxLength = 0, Nullable = true, IsDefaultProperty = false, SortBy = "Children", TypeName = "Int32", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/"} );
}
valid = allProperties;
if (valid || specificProperties.Contains("ToponymName"))
{
customProperties = new List<CustomProperty>();
{
}

propertiesTemp.Add(new PropertyDefinition { Order = 113, CustomProperties = customProperties, PropertyName = "ToponymName", MaxLength = 300, Nullable = true, IsDefaultProperty = false, SortBy = "ToponymName", TypeName = "String", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/"} );
}
valid = allProperties;
if (valid || specificProperties.Contains("AdminName1"))
{
customProperties = new List<CustomProperty>();
{
}

propertiesTemp.Add(new PropertyDefinition { Order = 114, CustomProperties = customProperties, PropertyName = "AdminName1", MaxLength = 300, Nullable = true, IsDefaultProperty = false, SortBy = "AdminName1", TypeName = "String", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/"} );
}
valid = allProperties;
if (valid || specificProperties.Contains("CountryCode"))
{
customProperties = new List<CustomProperty>();
{
}

propertiesTemp.Add(new PropertyDefinition { Order = 115, CustomProperties = customProperties, PropertyName = "CountryCode", MaxLength = 2, Nullable = true, IsDefaultProperty = false, SortBy = "CountryCode", TypeName = "String", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/"} );
}
valid = allProperties;
if (valid || specificProperties.Contains("AdminCode1"))
{
customProperties = new List<CustomProperty>();
{
}

propertiesTemp.Add(new PropertyDefinition { Order = 116, CustomProperties = customProperties, PropertyName = "AdminCode1", MaxLength = 100, Nullable = true, IsDefaultProperty = false, SortBy = "AdminCode1", TypeName = "String", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/"} );
}
valid = allProperties;
if (valid || specificProperties.Contains("Fcode"))
{
customProperties = new List<CustomProperty>();
{
}

propertiesTemp.Add(new PropertyDefinition { Order = 117, CustomProperties = customProperties, PropertyName = "Fcode", MaxLength = 10, Nullable = true, IsDefaultProperty = false, SortBy = "Fcode", TypeName = "String", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/"} );
}
valid = allProperties;
if (valid || specificProperties.Contains("Bytes"))
{
customProperties = new List<CustomProperty>();
{
}

// Properties that carry a SystemProperty value, such as Bytes, CreatedDate and UpdatedDate, are
// hidden again through SetHide in CreateShow mode.
propertiesTemp.Add(new PropertyDefinition { Order = 118, CustomProperties = customProperties, PropertyName = "Bytes", MaxLength = 0, Nullable = true, IsDefaultProperty = false, SortBy = "Bytes", SystemProperty = SystemProperties.ByteCount, TypeName = "Int32", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/"} );
}
valid = allProperties;
if (valid || specificProperties.Contains("CreatedDate"))
{
customProperties = new List<CustomProperty>();
{
}

propertiesTemp.Add(new PropertyDefinition { Order = 119, CustomProperties = customProperties, PropertyName = "CreatedDate", MaxLength = 0, Nullable = true, IsDefaultProperty = false, SortBy = "CreatedDate", SystemProperty = SystemProperties.CreatedDate, TypeName = "DateTime", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/"} );
}
valid = allProperties;
if (valid || specificProperties.Contains("UpdatedDate"))
{
customProperties = new List<CustomProperty>();
{
}

// Order 145 breaks the 100-to-124 sequence, so ordering by Order places UpdatedDate after the
// navigation properties. GetContextModel also makes it the default sort column, descending.
propertiesTemp.Add(new PropertyDefinition { Order = 145, CustomProperties = customProperties, PropertyName = "UpdatedDate", MaxLength = 0, Nullable = true, IsDefaultProperty = false, SortBy = "UpdatedDate", IsUpdatedDate = true, SystemProperty = SystemProperties.LastUpdatedDate, TypeName = "DateTime", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/"} );
}
valid = allProperties;
if (valid || specificProperties.Contains("secGeoCities"))
{
customProperties = new List<CustomProperty>();
{
// The three custom properties give the foreign-key side (Fk), the path used to filter through the
// relation, and the business object set of the related entity.
customProperties.Add(new CustomProperty() { Name = "Fk", Value = "secGeoState" });
customProperties.Add(new CustomProperty() { Name = "FiltrablePropertyPathName", Value = "secGeoCities.GuidCity" });
customProperties.Add(new CustomProperty() { Name = "BusinessObjectSetName", Value = "secGeoCities" }); //BusinessObjectSetName
}

// One-to-many navigation: IsNavigationPropertyMany is true, and sorting uses the related city's
// Name.
propertiesTemp.Add(new PropertyDefinition { Order = 121, ModuleKey = "SOLLAVOCoreSecurity", BusinessObjectKey = "secGeoCity", BusinessObjectSet = "secGeoCities", CustomProperties = customProperties, PropertyName = "secGeoCities", MaxLength = 0, Nullable = true, IsDefaultProperty = false, SortBy = "secGeoCities.Name", TypeName = "SOLLAVOCoreSecurityModel.secGeoCity", IsNavigationProperty = true, IsNavigationPropertyMany = true, PathName = "SOLLAVOCoreSecurity/secGeoCities"} );
}
valid = allProperties;
if (valid || specificProperties.Contains("secGeoCountry"))
{
customProperties = new List<CustomProperty>();
{
customProperties.Add(new CustomProperty() { Name = "Fk", Value = "secGeoStates" });
customProperties.Add(new CustomProperty() { Name = "FiltrablePropertyPathName", Value = "secGeoCountry.GuidCountry" });
customProperties.Add(new CustomProperty() { Name = "BusinessObjectSetName", Value = "secGeoCountries" }); //BusinessObjectSetName
}

// Single navigation shown as a dropdown. Options come from the method named in GetMethodName,
// GetAll, with no parameters; each shows ISO_CODE and stores GuidCountry, the same key as the
// GuidCountry column above.
propertiesTemp.Add(new PropertyDefinition { Order = 122, ModuleKey = "SOLLAVOCoreSecurity", BusinessObjectKey = "secGeoCountry", BusinessObjectSet ="secGeoCountries", PropertyNavigationKey = "GuidCountry", PropertyNavigationText = "ISO_CODE", NavigationPropertyType = NavigationPropertyTypes.Dropdown, GetMethodName= "GetAll", GetMethodParameters = "", GetMethodDisplayText = "ISO_CODE", GetMethodDisplayValue = "GuidCountry", CustomProperties = customProperties, PropertyName = "secGeoCountry", MaxLength = 0, Nullable = true, IsDefaultProperty = false, SortBy = "secGeoCountry.ISO_CODE", TypeName = "SOLLAVOCoreSecurityModel.secGeoCountry", IsNavigationProperty = true, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/secGeoCountries"} );
}
valid = allProperties;
if (valid || specificProperties.Contains("secProfiles"))
{
customProperties = new List<CustomProperty>();
{
customProperties.Add(new CustomProperty() { Name = "Fk", Value = "secGeoState" });
customProperties.Add(new CustomProperty() { Name = "FiltrablePropertyPathName", Value = "secProfiles.GuidUser" });
customProperties.Add(new CustomProperty() { Name = "BusinessObjectSetName", Value = "secProfiles" }); //BusinessObjectSetName
}

// secProfiles and secProfiles1 both point at the secProfiles set but through different Fk values,
// secGeoState and secGeoState1, so they describe two separate relations and need distinct property
// names and filter paths.
propertiesTemp.Add(new PropertyDefinition { Order = 123, ModuleKey = "SOLLAVOCoreSecurity", BusinessObjectKey = "secProfile", BusinessObjectSet = "secProfiles", CustomProperties = customProperties, PropertyName = "secProfiles", MaxLength = 0, Nullable = true, IsDefaultProperty = false, SortBy = "secProfiles.FirstName", TypeName = "SOLLAVOCoreSecurityModel.secProfile", IsNavigationProperty = true, IsNavigationPropertyMany = true, PathName = "SOLLAVOCoreSecurity/secProfiles"} );
}
valid = allProperties;
if (valid || specificProperties.Contains("secProfiles1"))
{
customProperties = new List<CustomProperty>();
{
customProperties.Add(new CustomProperty() { Name = "Fk", Value = "secGeoState1" });
customProperties.Add(new CustomProperty() { Name = "FiltrablePropertyPathName", Value = "secProfiles1.GuidUser" });
customProperties.Add(new CustomProperty() { Name = "BusinessObjectSetName", Value = "secProfiles" }); //BusinessObjectSetName
}

propertiesTemp.Add(new PropertyDefinition { Order = 124, ModuleKey = "SOLLAVOCoreSecurity", BusinessObjectKey = "secProfile", BusinessObjectSet = "secProfiles", CustomProperties = customProperties, PropertyName = "secProfiles1", MaxLength = 0, Nullable = true, IsDefaultProperty = false, SortBy = "secProfiles1.FirstName", TypeName = "SOLLAVOCoreSecurityModel.secProfile", IsNavigationProperty = true, IsNavigationPropertyMany = true, PathName = "SOLLAVOCoreSecurity/secProfiles"} );
}
#endregion
// The list is stored before it is returned, so the next call takes the cached branch.
_properties = propertiesTemp;
return _properties;
}
else
{
return _properties;
}

}

//---------------
//Showing request
//---------------
[ApiExplorerSettings(IgnoreApi = true)]
private void Showing(ref UIModel<secGeoStateModel> uiModel)
{
// Wraps the model in event args so layout handlers can adjust it or replace it.
MyEventArgs<UIModel<secGeoStateModel>> e = new MyEventArgs<UIModel<secGeoStateModel>>
{
UIModel = uiModel
};

OnVirtualLayoutSettings(this, e);

// When the API wrapper asks for AllFields, every property is made visible after the layout
// settings run, overriding earlier hiding. The definitions are the cached _properties objects, so
// this also carries into later UI models built by this instance.
if (ContextRequest != null && ContextRequest.ApiWrapper != null && ContextRequest.ApiWrapper.AllFields)
{
e.UIModel.Properties.ForEach(p => p.IsHidden = false);
}

// uiModel is passed by ref so that a handler which assigns a new UIModel in e takes effect for the
// caller.
if (e != null)
uiModel = e.UIModel;
}

//-------------------
//Request list .. GET
//-------------------
[ApiExplorerSettings(IgnoreApi = true)]
protected override UIModel<secGeoStateModel> GetByForShow(string filter, int? pageSize, int? page, string orderBy, string orderDir, ContextRequest contextRequest, params object[] extraParams)
{
// The caller's filter is URL-decoded, then the "q" query value is appended directly
// to it with no separator.
filter = HttpUtility.UrlDecode(filter);
if (Request != null)
if (!string.IsNullOrEmpty(Request.Query["q"].ToString()))
filter += Request.Query["q"].ToString();
// Without a context, a new one is made that carries only Context.CurrentContext, unlike GetByJson,
// which falls back to GetContextRequest.
if(contextRequest == null)
{  
contextRequest = new ContextRequest();
contextRequest.CurrentContext = Context.CurrentContext;
}

// Paging, ordering and GetUseMode go straight to the business layer, and each returned business
// object is then bound into a fresh model.
List<secGeoState> list = secGeoStatesBR.Instance.GetBy(filter, pageSize, page, orderBy, orderDir, GetUseMode(), contextRequest, extraParams);
secGeoStateModel model = null;
List<secGeoStateModel> modelList = new List<secGeoStateModel>();

foreach (secGeoState item in list)
{
model = new secGeoStateModel();

model.Bind(item);
modelList.Add(model);
}

// The Show context makes Name, UpdatedDate and GuidState visible before Showing applies the layout
// settings and the AllFields override.
var modelOut = GetContextModel(UIModelContextTypes.Show, null);
modelOut.Items = modelList;

Showing(ref modelOut);

return modelOut;
}

[ApiExplorerSettings(IgnoreApi = true)]
protected override List<secGeoStateModel> GetBy(string filter, int? pageSize, int? page, string orderBy, string orderDir, ContextRequest contextRequest, params object[] extraParams)
{
// Runs the full show pipeline, including the layout handlers, and keeps only the items.
UIModel<secGeoStateModel> model = GetByForShow(filter, pageSize, page, orderBy, orderDir, contextRequest, extraParams);
return model.Items;
}

//--------------------
//Request item by .. id
//--------------------
partial void onGetByKeyForShow(ref string id, ref string includes, ref bool dec, ref ContextRequest contextRequest, ref secGeoStateModel model, ref ControllerEventArgs<secGeoStateModel> e, ref bool cancel);

[ApiExplorerSettings(IgnoreApi = true)]
protected secGeoStateModel GetByKey(string id, ContextRequest contextRequest, bool dec)
{
  return GetByKey(id, null, contextRequest, dec);
}

[ApiExplorerSettings(IgnoreApi = true)]
protected secGeoStateModel GetByKey(string id, string includes, bool dec)
{
  // Passes a null context, which the main overload replaces with GetContextRequest.
  return GetByKey(id, includes, null, dec);
}
[ApiExplorerSettings(IgnoreApi = true)]
protected secGeoStateModel GetByKey(string id, string includes, ContextRequest contextRequest, bool dec)
{
secGeoStateModel model = null;
ControllerEventArgs<secGeoStateModel> e = null;
bool cancel = false;
// Dashes become slashes to form the encoded key, so "ab-cd" becomes "ab/cd". Only the non-dec path
// uses key; the dec path parses id directly.
string key = id.Replace("-", "/"); //Pk
// The hook may supply a model or cancel through e. When it sets e, e.Cancel and e.Item replace the
// local cancel and model.
onGetByKeyForShow( ref id, ref includes, ref dec, ref contextRequest, ref model, ref e, ref cancel);
if ( e != null)
cancel = e.Cancel;
if ( e != null)
model = e.Item;

// The lookup runs only when the hook neither cancelled nor provided a model.
if (!cancel && model == null)
{
Guid idx = Guid.Empty;
// new Guid throws FormatException when the text is not a valid GUID, so a malformed id surfaces as
// an exception rather than as null.
if (dec)
idx = new Guid(id);
else
    idx = new Guid(SOLLAVO.Core.Entities.Utils.GetPropertyKey(key, null));
model = new secGeoStateModel();
if(contextRequest == null)
{  
contextRequest = GetContextRequest();
}
secGeoState businessObject = secGeoStatesBR.Instance.GetByKey(idx, GetUseMode(), contextRequest, includes);
// A missing record returns null rather than an empty model.
if (businessObject != null)
model.Bind(businessObject);
else
return null;
}

// Loaded models, including one supplied by the hook, are marked as existing records.
model.IsNew = false;
return model;
}

#region ShowRequestFunctions
//------------------------
//Object(Item/Model) model
//------------------------
[ApiExplorerSettings(IgnoreApi = true)]
protected override UIModel<secGeoStateModel> GetContextModel(UIModelContextTypes formMode, secGeoStateModel model)
{
  // Shortcut with decript false and no id.
  return GetContextModel(formMode, model, false, null);
}
[ApiExplorerSettings(IgnoreApi = true)]
private UIModel<secGeoStateModel> GetContextModel(UIModelContextTypes formMode, secGeoStateModel model, bool decript, Guid? id)
{
// These keys tie the UI model to the "SOLLAVOCoreSecurity" area and the secGeoStates route. They
// must match the Area and Route attributes on the class.
UIModel<secGeoStateModel> uiModel = new UIModel<secGeoStateModel>(true, "secGeoStates");
uiModel.UseMode = GetUseMode();
uiModel.Controller = this;
uiModel.OverrideApp = GetOverrideApp(null);
uiModel.ContextType = formMode;
uiModel.Id = "secGeoState";
uiModel.ModuleKey = "SOLLAVOCoreSecurity";
uiModel.ModuleNamespace = "SOLLAVO.Core.Security";
uiModel.EntityKey = "secGeoState";
uiModel.EntitySetName = "secGeoStates";
uiModel.AreaAction = "SOLLAVOCoreSecurity";
uiModel.ControllerAction = "secGeoStates";
uiModel.PropertyKeyName = "GuidState";
// Properties is the cached definition list itself, so the IsHidden changes in the switch below
// stay on it for later calls.
uiModel.Properties = GetProperties(uiModel, decript, id);
uiModel.SortBy = "UpdatedDate";
uiModel.SortDirection = UIModelSortDirection.Descending;

switch (formMode)
{
case UIModelContextTypes.CreateShow:
// CreateShow first makes visible every property that is not "Id" and not a foreign key, then hides
// the system properties other than the primary key through SetHide. Reversing these two steps
// would make the first undo the second.
uiModel.Properties.Where(p => p.PropertyName != "Id" && !p.IsForeignKey).ToList().ForEach(p => p.IsHidden = false);
uiModel.Properties.Where(p => p.SystemProperty.HasValue && p.SystemProperty != SystemProperties.PrimaryKey).ToList().ForEach(p => uiModel.SetHide(p.PropertyName));
break;
case UIModelContextTypes.Create:
// Create makes visible every property that is neither the primary key, a foreign key nor "Id", so
// system properties such as CreatedDate become visible while GuidState and GuidCountry keep their
// existing IsHidden values.
uiModel.Properties.Where(p => p.SystemProperty != SystemProperties.PrimaryKey && !p.IsForeignKey && p.PropertyName != "Id").ToList().ForEach(p => p.IsHidden = false);
break;
case UIModelContextTypes.ShowEdit:
break;
case UIModelContextTypes.PrimerHeader:
break;
case UIModelContextTypes.Show:
// Each property is looked up before it is made visible because a narrow specificProperties list
// may have left it out, and Find then returns null.
if (uiModel.Properties.Find(p => p.PropertyName == "Name") != null)
{
  uiModel.Properties.Find(p => p.PropertyName == "Name").IsHidden = false;
}
if (uiModel.Properties.Find(p => p.PropertyName == "UpdatedDate") != null)
{
  uiModel.Properties.Find(p => p.PropertyName == "UpdatedDate").IsHidden = false;
}
if (uiModel.Properties.Find(p => p.PropertyName == "GuidState") != null)
{
  uiModel.Properties.Find(p => p.PropertyName == "GuidState").IsHidden = false;
}
break;
case UIModelContextTypes.None:
break;
}

// SetDefaultProperties runs after the visibility changes for each mode.
SetDefaultProperties(uiModel);
return uiModel;

}
#endregion

#region Properties
private ControllerEventArgs<secGeoStateModel> e = null;
/// <summary>
/// Cache of property definitions, filled by the first GetProperties call and shared by every UI
/// model this instance builds.
/// </summary>
private List<PropertyDefinition> _properties = null;

#endregion

}
}
