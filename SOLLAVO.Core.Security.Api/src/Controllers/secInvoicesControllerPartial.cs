/*
 * Builds the UI description of invoices and loads invoices for display. GetProperties turns the
 * invoice fields into PropertyDefinition entries, and GetContextModel wraps them in a UIModel
 * whose visibility depends on the form mode. GetByForShow fetches invoices through secInvoicesBR,
 * binds each to a secInvoiceModel, wraps the list in a List-mode UIModel and passes it through
 * Showing; GetBy returns only the items. The GetByKey overloads turn a route id into a Guid and
 * load one invoice. The _properties cache and the e field are state shared across calls on one
 * controller instance, and GetContextModel reaches the cache through GetProperties.
 */
using Es = System.Reflection;
using System;
using System.Collections.Generic;
using Microsoft.AspNetCore.Mvc;
using SOLLAVO.Core.Api;
using SOLLAVO.Core.Api.Models;
using SOLLAVO.Core.BR;
using SOLLAVO.Core.Data;
using SOLLAVO.Core.Entities;
using SOLLAVO.Core.My;
using System.Linq;
using SOLLAVO.Core.Security.Api.Models.secInvoices;
using SOLLAVO.Core.Security.BusinessObjects;
using SOLLAVO.Core.Security.BR;


namespace SOLLAVO.Core.Security.Api.Controllers
{
    #region BindProperties

    public partial class secInvoicesController
    {

        /// <summary>
        /// This cache is filled on the first call and then returned on every later call on this
        /// controller instance. That holds whatever the specificProperties, id or context type, so
        /// the first call fixes the list.
        /// </summary>
        private List<PropertyDefinition> _properties = null;

        /// <summary>
        /// This overload forwards with decripted false and no id, passing specificProperties on
        /// unchanged, so every base-class call that names no id ends in the full overload below.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override List<PropertyDefinition> GetProperties(UIModel uiModel, params string[] specificProperties)
        {
            // The params array arrives as an empty array when the caller names nothing, which the
            // full overload reads as a request for every property.
            return this.GetProperties(uiModel, false, null, specificProperties);
        }

        /// <summary>
        /// With no specificProperties, every definition is built. Otherwise only the named ones are
        /// built, matched by exact name. Order values set the display sequence.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override List<PropertyDefinition> GetProperties(UIModel uiModel, bool decripted, Guid? id, params string[] specificProperties)
        {
            // getAll stays true for both a null and an empty array. For example, passing "Total"
            // and "CurrencyCode" on a cold cache sets it false and builds just those two
            // definitions.
            bool getAll = true;
            if (specificProperties != null && specificProperties.Length > 0)
            {
                getAll = false;
            }

            // Each block below gives its definition a new list, so no two definitions share a
            // CustomProperty list and a change to one cannot leak into another.
            var customProperties = new List<CustomProperty>();

            // The whole build runs only on a cold cache; on a warm one, the decripted, id and
            // uiModel arguments have no effect.
            if (_properties == null)
            {
                var properties = new List<PropertyDefinition>();

                // defaultId and isGetByKey are computed here but never read in this method.
                var defaultId = GetRouteDataOrQueryParam("id");
                // GetRouteDataOrQueryParam gives null when no id is in the route or query, and
                // then none of the key handling runs.
                if (defaultId != null)
                {
                    // An encoded route id has "-" turned back into "/" before the key is
                    // extracted. When the caller already decrypted it, the explicit id takes
                    // precedence if given.
                    if (!decripted)
                    {
                        // The "-" to "/" swap matches the one GetByKey applies to its own id
                        // before it extracts a key. For example, a route value "ab-cd" reaches
                        // GetPropertyKey as "ab/cd".
                        defaultId = Utils.GetPropertyKey(defaultId.Replace("-", "/"), "GuidInvoice");
                    }
                    else
                    {
                        // The explicit id only replaces the route value when a route value was
                        // already found, since this check sits inside the defaultId null test.
                        if (id != null)
                        {
                            // Guid.ToString with no format gives the 32 hex digits grouped by
                            // hyphens.
                            defaultId = id.ToString();
                        }
                    }
                }
                // This is always true, so the audit dates are included whenever they are
                // requested.
                var includeAudit = true;
                var isGetByKey = false;

                // Only UpdateContextItem, Create and Search set this; List, ListItem and
                // Unassigned leave it false.
                if (uiModel.ContextType == UIModelContextTypes.UpdateContextItem || uiModel.ContextType == UIModelContextTypes.Create || uiModel.ContextType == UIModelContextTypes.Search)
                    isGetByKey = true;

                // The || short-circuits, so a null specificProperties is never dereferenced here;
                // Contains is the System.Linq extension on the array.
                if (getAll || specificProperties.Contains("GuidInvoice"))
                {

                    // The key field gets an empty custom list, and it is the only definition here
                    // marked IsRequired.
                    customProperties = new List<CustomProperty>();

                    // GuidInvoice is the primary key and is hidden by default. The List context
                    // unhides it in GetContextModel.
                    properties.Add(new PropertyDefinition()
                    {
                        Order = 100,
                        CustomProperties = customProperties,
                        PropertyName = "GuidInvoice",
                        MaxLength = 0,
                        IsRequired = true,
                        IsHidden = true,
                        SystemProperty = SystemProperties.IdProperty,
                        IsDefaultProperty = false,
                        SortBy = "GuidInvoice",
                        TypeName = "Guid",
                        IsNavigationProperty = false,
                        IsNavigationPropertyMany = false,
                        PathName = "SOLLAVOCoreSecurity/"

                    });
                }

                // InvoiceNum is a nullable Int32 with no custom settings, so it is not required,
                // unlike GuidInvoice.
                if (getAll || specificProperties.Contains("InvoiceNum"))
                {
                    customProperties = new List<CustomProperty>();

                    properties.Add(new PropertyDefinition()
                    {
                        Order = 101,
                        CustomProperties = customProperties,
                        PropertyName = "InvoiceNum",
                        MaxLength = 0,
                        Nullable = true,
                        IsDefaultProperty = false,
                        SortBy = "InvoiceNum",
                        TypeName = "Int32",
                        IsNavigationProperty = false,
                        IsNavigationPropertyMany = false,
                        PathName = "SOLLAVOCoreSecurity/"

                    });
                }

                // InvoiceDate is one of three plain nullable DateTime fields, along with
                // ServicesFrom and ServicesTo.
                if (getAll || specificProperties.Contains("InvoiceDate"))
                {
                    customProperties = new List<CustomProperty>();

                    properties.Add(new PropertyDefinition()
                    {
                        Order = 102,
                        CustomProperties = customProperties,
                        PropertyName = "InvoiceDate",
                        MaxLength = 0,
                        Nullable = true,
                        IsDefaultProperty = false,
                        SortBy = "InvoiceDate",
                        TypeName = "DateTime",
                        IsNavigationProperty = false,
                        IsNavigationPropertyMany = false,
                        PathName = "SOLLAVOCoreSecurity/"

                    });
                }

                // ServicesFrom and ServicesTo are defined as separate nullable dates; nothing here
                // links one to the other.
                if (getAll || specificProperties.Contains("ServicesFrom"))
                {
                    customProperties = new List<CustomProperty>();

                    properties.Add(new PropertyDefinition()
                    {
                        Order = 103,
                        CustomProperties = customProperties,
                        PropertyName = "ServicesFrom",
                        MaxLength = 0,
                        Nullable = true,
                        IsDefaultProperty = false,
                        SortBy = "ServicesFrom",
                        TypeName = "DateTime",
                        IsNavigationProperty = false,
                        IsNavigationPropertyMany = false,
                        PathName = "SOLLAVOCoreSecurity/"

                    });
                }

                if (getAll || specificProperties.Contains("ServicesTo"))
                {
                    customProperties = new List<CustomProperty>();

                    properties.Add(new PropertyDefinition()
                    {
                        Order = 104,
                        CustomProperties = customProperties,
                        PropertyName = "ServicesTo",
                        MaxLength = 0,
                        Nullable = true,
                        IsDefaultProperty = false,
                        SortBy = "ServicesTo",
                        TypeName = "DateTime",
                        IsNavigationProperty = false,
                        IsNavigationPropertyMany = false,
                        PathName = "SOLLAVOCoreSecurity/"

                    });
                }

                // PreTotal, Taxes and TotalDiscount are Decimal fields with no format or footer,
                // so only Total gets currency formatting.
                if (getAll || specificProperties.Contains("PreTotal"))
                {
                    customProperties = new List<CustomProperty>();

                    properties.Add(new PropertyDefinition()
                    {
                        Order = 105,
                        CustomProperties = customProperties,
                        PropertyName = "PreTotal",
                        MaxLength = 0,
                        Nullable = true,
                        IsDefaultProperty = false,
                        SortBy = "PreTotal",
                        TypeName = "Decimal",
                        IsNavigationProperty = false,
                        IsNavigationPropertyMany = false,
                        PathName = "SOLLAVOCoreSecurity/"

                    });
                }

                if (getAll || specificProperties.Contains("Taxes"))
                {
                    customProperties = new List<CustomProperty>();

                    properties.Add(new PropertyDefinition()
                    {
                        Order = 106,
                        CustomProperties = customProperties,
                        PropertyName = "Taxes",
                        MaxLength = 0,
                        Nullable = true,
                        IsDefaultProperty = false,
                        SortBy = "Taxes",
                        TypeName = "Decimal",
                        IsNavigationProperty = false,
                        IsNavigationPropertyMany = false,
                        PathName = "SOLLAVOCoreSecurity/"

                    });
                }

                // Total is the only field with Sum set and a "Sum" list footer. It is formatted
                // with "{0:C}", which uses the current culture's currency, not CurrencyCode.
                if (getAll || specificProperties.Contains("Total"))
                {
                    customProperties = new List<CustomProperty>();
                    customProperties.Add(new CustomProperty() { Name = "UIFormat", Value = "{0:C}" });
                    customProperties.Add(new CustomProperty() { Name = "UIListFooter", Value = "Sum" });
                    // Sum = true on this definition goes with uiModel.UIListFooter = "Sum", which
                    // GetContextModel sets on every model it builds.
                    properties.Add(new PropertyDefinition()
                    {
                        Order = 107,
                        CustomProperties = customProperties,
                        PropertyName = "Total",
                        MaxLength = 0,
                        Nullable = true,
                        IsDefaultProperty = false,
                        SortBy = "Total",
                        Sum = true,
                        TypeName = "Decimal",
                        IsNavigationProperty = false,
                        IsNavigationPropertyMany = false,
                        PathName = "SOLLAVOCoreSecurity/"

                    });
                }

                // CurrencyCode is the default property, with at most 5 characters. GetAll sorts by
                // it.
                if (getAll || specificProperties.Contains("CurrencyCode"))
                {
                    // CurrencyCode is one of the three fields that the List mode unhides.
                    customProperties = new List<CustomProperty>();

                    properties.Add(new PropertyDefinition()
                    {
                        Order = 108,
                        CustomProperties = customProperties,
                        PropertyName = "CurrencyCode",
                        MaxLength = 5,
                        Nullable = true,
                        IsDefaultProperty = true,
                        SortBy = "CurrencyCode",
                        TypeName = "String",
                        IsNavigationProperty = false,
                        IsNavigationPropertyMany = false,
                        PathName = "SOLLAVOCoreSecurity/"

                    });
                }

                // GuidCompanyModule and GuidModule are the two definitions marked IsForeignKey,
                // which the Create and UpdateContextItem filters in GetContextModel compare
                // against false.
                if (getAll || specificProperties.Contains("GuidCompanyModule"))
                {
                    customProperties = new List<CustomProperty>();

                    // This scalar key pairs with the secCompanyModule navigation definition, which
                    // uses GuidCompanyModule as its PropertyNavigationKey.
                    properties.Add(new PropertyDefinition()
                    {
                        Order = 109,
                        IsForeignKey = true,
                        CustomProperties = customProperties,
                        PropertyName = "GuidCompanyModule",
                        MaxLength = 0,
                        Nullable = true,
                        IsDefaultProperty = false,
                        SortBy = "GuidCompanyModule",
                        TypeName = "Guid",
                        IsNavigationProperty = false,
                        IsNavigationPropertyMany = false,
                        PathName = "SOLLAVOCoreSecurity/"

                    });
                }

                // Calculated is a nullable Boolean with no custom settings.
                if (getAll || specificProperties.Contains("Calculated"))
                {
                    customProperties = new List<CustomProperty>();

                    properties.Add(new PropertyDefinition()
                    {
                        Order = 110,
                        CustomProperties = customProperties,
                        PropertyName = "Calculated",
                        MaxLength = 0,
                        Nullable = true,
                        IsDefaultProperty = false,
                        SortBy = "Calculated",
                        TypeName = "Boolean",
                        IsNavigationProperty = false,
                        IsNavigationPropertyMany = false,
                        PathName = "SOLLAVOCoreSecurity/"

                    });
                }

                if (getAll || specificProperties.Contains("GuidModule"))
                {
                    customProperties = new List<CustomProperty>();

                    // This scalar key pairs with the secModule navigation definition, which uses
                    // GuidModule as its display value.
                    properties.Add(new PropertyDefinition()
                    {
                        Order = 111,
                        IsForeignKey = true,
                        CustomProperties = customProperties,
                        PropertyName = "GuidModule",
                        MaxLength = 0,
                        Nullable = true,
                        IsDefaultProperty = false,
                        SortBy = "GuidModule",
                        TypeName = "Guid",
                        IsNavigationProperty = false,
                        IsNavigationPropertyMany = false,
                        PathName = "SOLLAVOCoreSecurity/"

                    });
                }

                // Bytes is typed Int32 but is marked as the GuidStream system property. The detail
                // and payment lists sort by their own Bytes.
                if (getAll || specificProperties.Contains("Bytes"))
                {
                    customProperties = new List<CustomProperty>();

                    properties.Add(new PropertyDefinition()
                    {
                        Order = 112,
                        CustomProperties = customProperties,
                        PropertyName = "Bytes",
                        MaxLength = 0,
                        Nullable = true,
                        IsDefaultProperty = false,
                        SortBy = "Bytes",
                        SystemProperty = SystemProperties.GuidStream,
                        TypeName = "Int32",
                        IsNavigationProperty = false,
                        IsNavigationPropertyMany = false,
                        PathName = "SOLLAVOCoreSecurity/"

                    });
                }
                // Because includeAudit never changes, these guards reduce to the getAll or name
                // test inside them.
                if (includeAudit)
                {
                    if (getAll || specificProperties.Contains("CreatedDate"))
                    {
                        customProperties = new List<CustomProperty>();

                        // CreatedDate is marked with a SystemProperty value, so the Create mode in
                        // GetContextModel hides it again.
                        properties.Add(new PropertyDefinition()
                        {
                            Order = 113,
                            CustomProperties = customProperties,
                            PropertyName = "CreatedDate",
                            MaxLength = 0,
                            Nullable = true,
                            IsDefaultProperty = false,
                            SortBy = "CreatedDate",
                            SystemProperty = SystemProperties.CreatedDate,
                            TypeName = "DateTime",
                            IsNavigationProperty = false,
                            IsNavigationPropertyMany = false,
                            PathName = "SOLLAVOCoreSecurity/"

                        });
                    }
                }
                if (includeAudit)
                {
                    // UpdatedDate is the field marked IsUpdatedDate, and List mode unhides it.
                    if (getAll || specificProperties.Contains("UpdatedDate"))
                    {
                        customProperties = new List<CustomProperty>();

                        // UpdatedDate has Order 137, so it sorts after the other fields even
                        // though it is defined here. It is also the default sort column, newest
                        // first.
                        properties.Add(new PropertyDefinition()
                        {
                            Order = 137,
                            CustomProperties = customProperties,
                            PropertyName = "UpdatedDate",
                            MaxLength = 0,
                            Nullable = true,
                            IsDefaultProperty = false,
                            SortBy = "UpdatedDate",
                            IsUpdatedDate = true,
                            SystemProperty = SystemProperties.UpdatedDate,
                            TypeName = "DateTime",
                            IsNavigationProperty = false,
                            IsNavigationPropertyMany = false,
                            PathName = "SOLLAVOCoreSecurity/"

                        });
                    }
                }

                // TotalDiscount takes Order 115, and no definition uses 114, so ordering jumps
                // from CreatedDate (113) to it.
                if (getAll || specificProperties.Contains("TotalDiscount"))
                {
                    customProperties = new List<CustomProperty>();

                    properties.Add(new PropertyDefinition()
                    {
                        Order = 115,
                        CustomProperties = customProperties,
                        PropertyName = "TotalDiscount",
                        MaxLength = 0,
                        Nullable = true,
                        IsDefaultProperty = false,
                        SortBy = "TotalDiscount",
                        TypeName = "Decimal",
                        IsNavigationProperty = false,
                        IsNavigationPropertyMany = false,
                        PathName = "SOLLAVOCoreSecurity/"

                    });
                }

                // These reference properties are shown as combo boxes filled by each set's GetAll,
                // displaying Name and storing the Guid key. The Fk value names the collection on
                // the referenced entity.
                if (getAll || specificProperties.Contains("secCompany"))
                {
                    customProperties = new List<CustomProperty>();
                    customProperties.Add(new CustomProperty() { Name = "Fk", Value = "secInvoices" });
                    customProperties.Add(new CustomProperty() { Name = "FiltrablePropertyPathName", Value = "secCompany.GuidCompany" });
                    customProperties.Add(new CustomProperty() { Name = "BusinessObjectSetName", Value = "secCompanies" });

                    // SortBy follows the navigation to the related Name, so sorting on this column
                    // orders by company name, not key. No scalar GuidCompany definition exists
                    // here, unlike the secModule and secCompanyModule pairs.
                    properties.Add(new PropertyDefinition()
                    {
                        Order = 116,
                        ModuleKey = "SOLLAVOCoreSecurity",
                        BusinessObjectKey = "secCompany",
                        BusinessObjectSet = "secCompanies",
                        PropertyNavigationKey = "GuidCompany",
                        PropertyNavigationText = "Name",
                        NavigationPropertyType = NavigationPropertyTypes.ComboBox,
                        GetMethodName = "GetAll",
                        GetMethodParameters = "",
                        GetMethodDisplayText = "Name",
                        GetMethodDisplayValue = "GuidCompany",
                        CustomProperties = customProperties,
                        PropertyName = "secCompany",
                        MaxLength = 0,
                        Nullable = true,
                        IsDefaultProperty = false,
                        SortBy = "secCompany.Name",
                        TypeName = "SOLLAVOCoreSecurityModel.secCompany",
                        IsNavigationProperty = true,
                        IsNavigationPropertyMany = false,
                        PathName = "SOLLAVOCoreSecurity/secCompanies"
                    });
                }

                // This is a one-to-many collection, so it has no combo-box settings. Its Fk value
                // is singular, pointing back at this invoice.
                if (getAll || specificProperties.Contains("secInvoiceDetails"))
                {
                    customProperties = new List<CustomProperty>();
                    customProperties.Add(new CustomProperty() { Name = "Fk", Value = "secInvoice" });
                    customProperties.Add(new CustomProperty() { Name = "FiltrablePropertyPathName", Value = "secInvoiceDetails.GuidInvoiceDetail" });
                    customProperties.Add(new CustomProperty() { Name = "BusinessObjectSetName", Value = "secInvoiceDetails" });

                    // IsNavigationPropertyMany marks this as a collection, and its PathName points
                    // at the detail set rather than at this module's root.
                    properties.Add(new PropertyDefinition()
                    {
                        Order = 117,
                        ModuleKey = "SOLLAVOCoreSecurity",
                        BusinessObjectKey = "secInvoiceDetail",
                        BusinessObjectSet = "secInvoiceDetails",
                        CustomProperties = customProperties,
                        PropertyName = "secInvoiceDetails",
                        MaxLength = 0,
                        Nullable = true,
                        IsDefaultProperty = false,
                        SortBy = "secInvoiceDetails.Bytes",
                        TypeName = "SOLLAVOCoreSecurityModel.secInvoiceDetail",
                        IsNavigationProperty = true,
                        IsNavigationPropertyMany = true,
                        PathName = "SOLLAVOCoreSecurity/secInvoiceDetails"
                    });
                }

                if (getAll || specificProperties.Contains("secModule"))
                {
                    customProperties = new List<CustomProperty>();
                    customProperties.Add(new CustomProperty() { Name = "Fk", Value = "secInvoices" });
                    customProperties.Add(new CustomProperty() { Name = "FiltrablePropertyPathName", Value = "secModule.GuidModule" });
                    customProperties.Add(new CustomProperty() { Name = "BusinessObjectSetName", Value = "secModules" });

                    // secModule follows the same combo-box pattern as secCompany, keyed by
                    // GuidModule, which is also defined above as a scalar foreign key.
                    properties.Add(new PropertyDefinition()
                    {
                        Order = 118,
                        ModuleKey = "SOLLAVOCoreSecurity",
                        BusinessObjectKey = "secModule",
                        BusinessObjectSet = "secModules",
                        PropertyNavigationKey = "GuidModule",
                        PropertyNavigationText = "Name",
                        NavigationPropertyType = NavigationPropertyTypes.ComboBox,
                        GetMethodName = "GetAll",
                        GetMethodParameters = "",
                        GetMethodDisplayText = "Name",
                        GetMethodDisplayValue = "GuidModule",
                        CustomProperties = customProperties,
                        PropertyName = "secModule",
                        MaxLength = 0,
                        Nullable = true,
                        IsDefaultProperty = false,
                        SortBy = "secModule.Name",
                        TypeName = "SOLLAVOCoreSecurityModel.secModule",
                        IsNavigationProperty = true,
                        IsNavigationPropertyMany = false,
                        PathName = "SOLLAVOCoreSecurity/secModules"
                    });
                }

                if (getAll || specificProperties.Contains("secCompanyModule"))
                {
                    customProperties = new List<CustomProperty>();
                    customProperties.Add(new CustomProperty() { Name = "Fk", Value = "secInvoices" });
                    customProperties.Add(new CustomProperty() { Name = "FiltrablePropertyPathName", Value = "secCompanyModule.GuidCompanyModule" });
                    customProperties.Add(new CustomProperty() { Name = "BusinessObjectSetName", Value = "secCompanyModules" });

                    // This combo box shows and sorts by CustomDomain rather than Name, while it
                    // still stores GuidCompanyModule.
                    properties.Add(new PropertyDefinition()
                    {
                        Order = 119,
                        ModuleKey = "SOLLAVOCoreSecurity",
                        BusinessObjectKey = "secCompanyModule",
                        BusinessObjectSet = "secCompanyModules",
                        PropertyNavigationKey = "GuidCompanyModule",
                        PropertyNavigationText = "CustomDomain",
                        NavigationPropertyType = NavigationPropertyTypes.ComboBox,
                        GetMethodName = "GetAll",
                        GetMethodParameters = "",
                        GetMethodDisplayText = "CustomDomain",
                        GetMethodDisplayValue = "GuidCompanyModule",
                        CustomProperties = customProperties,
                        PropertyName = "secCompanyModule",
                        MaxLength = 0,
                        Nullable = true,
                        IsDefaultProperty = false,
                        SortBy = "secCompanyModule.CustomDomain",
                        TypeName = "SOLLAVOCoreSecurityModel.secCompanyModule",
                        IsNavigationProperty = true,
                        IsNavigationPropertyMany = false,
                        PathName = "SOLLAVOCoreSecurity/secCompanyModules"
                    });
                }

                if (getAll || specificProperties.Contains("secInvoicePayments"))
                {
                    customProperties = new List<CustomProperty>();
                    customProperties.Add(new CustomProperty() { Name = "Fk", Value = "secInvoice" });
                    customProperties.Add(new CustomProperty() { Name = "FiltrablePropertyPathName", Value = "secInvoicePayments.GuidInvoicePayment" });
                    customProperties.Add(new CustomProperty() { Name = "BusinessObjectSetName", Value = "secInvoicePayments" });

                    // Like secInvoiceDetails, this is a one-to-many collection whose Fk value
                    // points back at secInvoice and whose SortBy uses the related Bytes.
                    properties.Add(new PropertyDefinition()
                    {
                        Order = 120,
                        ModuleKey = "SOLLAVOCoreSecurity",
                        BusinessObjectKey = "secInvoicePayment",
                        BusinessObjectSet = "secInvoicePayments",
                        CustomProperties = customProperties,
                        PropertyName = "secInvoicePayments",
                        MaxLength = 0,
                        Nullable = true,
                        IsDefaultProperty = false,
                        SortBy = "secInvoicePayments.Bytes",
                        TypeName = "SOLLAVOCoreSecurityModel.secInvoicePayment",
                        IsNavigationProperty = true,
                        IsNavigationPropertyMany = true,
                        PathName = "SOLLAVOCoreSecurity/secInvoicePayments"
                    });
                }

                // TitleDesc has no SortBy, so it cannot be used for sorting.
                if (getAll || specificProperties.Contains("TitleDesc"))
                {
                    customProperties = new List<CustomProperty>();

                    // TitleDesc is written with TypeName "string" in lower case, while
                    // CurrencyCode uses "String".
                    properties.Add(new PropertyDefinition()
                    {
                        Order = 121,
                        CustomProperties = customProperties,
                        PropertyName = "TitleDesc",
                        MaxLength = 0,
                        Nullable = true,
                        IsDefaultProperty = false,
                        TypeName = "string",
                        IsNavigationProperty = false,
                        IsNavigationPropertyMany = false,
                        PathName = "SOLLAVOCoreSecurity/"

                    });
                }

                // The stored list is whatever this call built, full or filtered, and the same
                // instance is returned just below.
                this._properties = properties;

                return this._properties;
            }
            else
            {
                // A warm call returns the stored list itself, not a copy, so callers all work on
                // the same objects.
                return this._properties;
            }
        }
    }
    #endregion

    #region Methods

    public partial class secInvoicesController
    {
        /// <summary>
        /// Nothing in these files assigns this, so GetByKey always loads from the business layer
        /// unless another part of the class sets it.
        /// </summary>
        private ControllerEventArgs<secInvoiceModel> e = null;

        /// <summary>
        /// The ref parameter lets Showing hand the caller a different UIModel instance if a layout
        /// handler replaces it.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        private void Showing(ref UIModel<secInvoiceModel> uiModel)
        {
            // Layout settings are applied first, and AllFields then unhides every property
            // afterwards, so AllFields wins over any hiding done in layout.
            var eventArgs = new MyEventArgs<UIModel<secInvoiceModel>>() { UIModel = uiModel };
            // OnVirtualLayoutSettings gets the event args before the AllFields check, so any model
            // it swaps in is the one whose fields get unhidden.
            this.OnVirtualLayoutSettings(this, eventArgs);

            // Each link is checked for null, because the base ContextRequest or its ApiWrapper may
            // be absent, and then no fields are unhidden.
            if (base.ContextRequest != null && base.ContextRequest.ApiWrapper != null && base.ContextRequest.ApiWrapper.AllFields)
            {
                eventArgs.UIModel.Properties.ForEach(p => p.IsHidden = false);
            }
            if (eventArgs != null)
            {
                // uiModel takes whatever UIModel the layout step left in the args, which may not
                // be the instance passed in.
                uiModel = eventArgs.UIModel;
            }
        }

        /// <summary>
        /// Loads one page of invoices and returns them inside a List-mode UIModel, so callers get
        /// both the items and the column metadata.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override UIModel<secInvoiceModel> GetByForShow(string filter, int? pageSize, int? page, string orderBy, string orderDir, ContextRequest contextRequest, params object[] extraParams)
        {
            // The caller's filter is URL-decoded, then the "q" query value is appended directly
            // to it with no separator.
            filter = System.Web.HttpUtility.UrlDecode(filter);
            // Request is null when the controller runs outside an HTTP request, and then only the
            // caller's filter is used. For example, a filter "A=1" and q "B=2" give "A=1B=2".
            if (Request != null)
                if (!string.IsNullOrEmpty(Request.Query["q"].ToString()))
                    filter += Request.Query["q"].ToString();

            // A missing context is replaced with a fresh ContextRequest on Context.CurrentContext,
            // unlike GetByKey, which calls GetContextRequest.
            if (contextRequest == null)
            {
                contextRequest = new ContextRequest();
                contextRequest.CurrentContext = Context.CurrentContext;
            }
            // GetUseMode is passed through with the paging and ordering arguments, so the business
            // layer applies them.
            var dbObjects = secInvoicesBR.Instance.GetBy(filter, pageSize, page, orderBy, orderDir, GetUseMode(), contextRequest, extraParams);

            secInvoiceModel model = null;
            var models = new List<secInvoiceModel>();

            // A new model is made for every business object, so the returned list holds no shared
            // instances.
            foreach (secInvoice dbObject in dbObjects)
            {
                model = new secInvoiceModel();
                model.Bind(dbObject);
                models.Add(model);
            }

            // The List mode is used whatever the caller wanted, so only CurrencyCode, UpdatedDate
            // and GuidInvoice are unhidden before Showing.
            var uiModel = GetContextModel(UIModelContextTypes.List, null);
            uiModel.Items = models;
            // Showing runs after Items is set, so a layout handler sees the loaded invoices.
            Showing(ref uiModel);

            return uiModel;
        }

        /// <summary>
        /// This runs the full display path and drops the UI metadata, returning only the bound
        /// models.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override List<secInvoiceModel> GetBy(string filter, int? pageSize, int? page, string orderBy, string orderDir, ContextRequest contextRequest, params object[] extraParams)
        {
            var uiModel = GetByForShow(filter, pageSize, page, orderBy, orderDir, contextRequest, extraParams);
            return uiModel.Items;
        }
        /// <summary>
        /// This overload passes null includes, so the business-layer lookup is called with no extra
        /// related data.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected secInvoiceModel GetByKey(string id, ContextRequest contextRequest, bool dec)
        {
            return this.GetByKey(id, null, contextRequest, dec);
        }

        /// <summary>
        /// This overload passes a null context, which the full overload replaces with
        /// GetContextRequest only when it has to query.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected secInvoiceModel GetByKey(string id, string includes, bool dec)
        {
            return this.GetByKey(id, includes, null, dec);
        }

        /// <summary>
        /// A handler set on e can cancel the lookup or supply the item. In both cases that item is
        /// returned without a lookup, so a cancelled lookup with no item reaches model.IsNew with
        /// model null.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected secInvoiceModel GetByKey(string id, string includes, ContextRequest contextRequest, bool dec)
        {
            secInvoiceModel model = null;

            // The field is copied to a local once, so the cancel and item reads below both use the
            // same args object.
            var args = this.e;

            // The replace runs before any branch, so a null id throws NullReferenceException here,
            // even when dec is true and byPass is never used.
            string byPass = id.Replace("-", "/");

            bool cancel = false;
            secInvoiceModel item = null;
            if (args != null)
            {
                cancel = args.Cancel;
                item = args.Item;
            }
            // The lookup runs only when no handler cancelled it and none supplied an item.
            if (!cancel && item == null)
            {
                Guid guidInvoice = Guid.Empty;
                // When dec is true, id must be a Guid string, or the Guid constructor throws
                // FormatException. Otherwise "-" is turned into "/" and the key is taken from the
                // encoded value.
                if (dec)
                {
                    guidInvoice = new Guid(id);
                }
                else
                {
                    // GetPropertyKey is called with a null property name here, while GetProperties
                    // names "GuidInvoice"; the result must parse as a Guid, or the constructor
                    // throws.
                    guidInvoice = new Guid(Utils.GetPropertyKey(byPass, null));
                }
                model = new secInvoiceModel();
                // The context is only resolved when a lookup really happens, so a handler-supplied
                // item never causes a context build.
                if (contextRequest == null)
                {
                    contextRequest = GetContextRequest();
                }

                // includes goes through unchanged, so the one-context overload sends null and the
                // includes overload sends whatever string the caller gave.
                var dbObject = secInvoicesBR.Instance.GetByKey(guidInvoice, GetUseMode(), contextRequest, includes);

                // A missing invoice returns null before IsNew is set, which is why ApiGetByKeyJson
                // can return a success status with no model.
                if (dbObject != null)
                    model.Bind(dbObject);
                else return null;
            }
            else
            {
                model = item;
            }

            // IsNew is set on the returned object itself, so a handler-supplied item is changed in
            // place and marked as existing.
            model.IsNew = false;

            return model;
        }

        /// <summary>
        /// The public form-mode entry passes decript false and a null id, the same defaults as the
        /// short GetProperties overload.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override UIModel<secInvoiceModel> GetContextModel(UIModelContextTypes formMode, secInvoiceModel model)
        {
            return GetContextModel(formMode, model, false, null);
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        private UIModel<secInvoiceModel> GetContextModel(UIModelContextTypes formMode, secInvoiceModel model, bool decript, Guid? id)
        {
            // GetProperties may return the cached list, so the IsHidden changes below act on the
            // same PropertyDefinition objects that later calls receive.
            var uiModel = new UIModel<secInvoiceModel>(true, "secInvoices");
            // UseMode, Controller and OverrideApp are taken from this controller, so each model is
            // tied to the instance that built it.
            uiModel.UseMode = GetUseMode();
            uiModel.Controller = this;
            uiModel.OverrideApp = GetOverrideApp(null);
            uiModel.ContextType = formMode;
            uiModel.Id = "secInvoice";
            uiModel.ModuleKey = "SOLLAVOCoreSecurity";
            uiModel.ModuleNamespace = "SOLLAVO.Core.Security";
            uiModel.EntityKey = "secInvoice";
            uiModel.EntitySetName = "secInvoices";
            uiModel.AreaAction = "SOLLAVOCoreSecurity";
            uiModel.ControllerAction = "secInvoices";
            // The "Sum" list footer works with the Total definition, the only one with Sum set and
            // a UIListFooter custom value.
            uiModel.UIListFooter = "Sum";
            uiModel.PropertyKeyName = "GuidInvoice";
            // No specificProperties are passed, so a cold cache is filled with every definition,
            // while a warm one returns whatever list was stored first.
            uiModel.Properties = GetProperties(uiModel, decript, id);
            uiModel.SortBy = "UpdatedDate";
            uiModel.SortDirection = UIModelSortDirection.Desc;

            switch (formMode)
            {
                // On Create, every non-foreign-key field is shown, then system fields other than
                // the Id are hidden again. This order matters, because reversing it would reveal
                // the audit dates.
                case UIModelContextTypes.Create:
                    // No definition here is named "Id", so that test excludes nothing and only the
                    // foreign-key test narrows this step.
                    uiModel.Properties.Where(p => p.PropertyName != "Id" && p.IsForeignKey == false).ToList().ForEach(p => p.IsHidden = false);

                    // The definitions with a SystemProperty are GuidInvoice, Bytes, CreatedDate
                    // and UpdatedDate; leaving out IdProperty means Bytes and both audit dates are
                    // hidden, while GuidInvoice keeps its state from the first step.
                    uiModel.Properties.Where(p => p.SystemProperty.HasValue && p.SystemProperty != SystemProperties.IdProperty).ToList()
                        .ForEach(p => uiModel.SetHide(p.PropertyName));
                    break;
                case UIModelContextTypes.UpdateContextItem: // Editar
                    // Unlike Create, system fields other than the Id are not hidden again here, so
                    // Bytes and the audit dates go through the same unhide step as ordinary
                    // fields, and GuidInvoice is left as it was.
                    uiModel.Properties.Where(p => p.SystemProperty != SystemProperties.IdProperty && p.IsForeignKey == false && p.PropertyName != "Id").ToList().ForEach(p => p.IsHidden = false);
                    break;
                // ListItem and Search change no visibility, so they keep whatever IsHidden values
                // the definitions already hold, including changes made on the cached list by
                // earlier calls.
                case UIModelContextTypes.ListItem:
                    break;
                case UIModelContextTypes.Search: // Buscar
                    break;
                // In List only CurrencyCode, UpdatedDate and GuidInvoice are unhidden. The null
                // checks are needed because a filtered property list may lack them.
                case UIModelContextTypes.List:
                    // Find runs twice per field, and both calls return the same cached definition,
                    // so the change lasts on the shared object.
                    if (uiModel.Properties.Find(p => p.PropertyName == "CurrencyCode") != null)
                    {
                        uiModel.Properties.Find(p => p.PropertyName == "CurrencyCode").IsHidden = false;
                    }
                    if (uiModel.Properties.Find(p => p.PropertyName == "UpdatedDate") != null)
                    {
                        uiModel.Properties.Find(p => p.PropertyName == "UpdatedDate").IsHidden = false;
                    }
                    if (uiModel.Properties.Find(p => p.PropertyName == "GuidInvoice") != null)
                    {
                        uiModel.Properties.Find(p => p.PropertyName == "GuidInvoice").IsHidden = false;
                    }
                    break;
                // Unassigned, like ListItem and Search, leaves the definitions untouched.
                case UIModelContextTypes.Unassigned: // Desconocido
                    break;
            }

            // The base class gets the model last, after the mode-specific visibility changes, so
            // anything it sets applies on top of them.
            base.SetDefaultProperties(uiModel);

            // The returned model holds the cached PropertyDefinition list itself, not a copy.
            return uiModel;
        }
    }
    #endregion
}
