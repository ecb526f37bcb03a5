using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using SOLLAVO.Core.Entities;
using SOLLAVO.Core.My;
using SOLLAVO.Core.Cache;
using SOLLAVO.Core.Web;
using LinqKit;
using SOLLAVO.Core.Common.Entities;
using SOLLAVO.Core.Common.Entities.Metadata;
using SOLLAVO.Core.Security.BusinessObjects;
using SOLLAVO.Core.Security.BR;
using System.Linq.Expressions;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.ViewFeatures;
using IMyIntegratedEntity = SOLLAVO.Core.Entities.IMyIntegratedEntity;
using NameValue = SOLLAVO.Core.Entities.NameValue;

namespace SOLLAVO.Core.Apps
{
    /// <summary>
    /// Keeps no fields of its own; each member is static and works from its arguments, the
    /// assemblies loaded in the current AppDomain, the module cache and the shared BR singletons it
    /// calls.
    /// </summary>
    public class Integration
    {
        /// <summary>
        /// Passes a null namespace, so the other overload takes the namespace from the cached
        /// module registered under appNameKey.
        /// </summary>
        public static object CallMethod(string appNameKey, string sufixNamespace, string sufixNameClass, string methodName, params object[] parameters)
        {
            return CallMethod(null, appNameKey, sufixNamespace, sufixNameClass, methodName, parameters);
        }

        /// <summary>
        /// Returns null whenever a lookup fails: no namespace, no assembly with that file name, no
        /// type, or no public method by that name. Example: nameSpace "X.Mod", sufixNamespace
        /// ".Web", sufixNameClass ".Tools.Helper" looks for "X.Mod.Web.dll" and then type
        /// "X.Mod.Web.Tools.Helper".
        /// </summary>
        public static object CallMethod(string nameSpace, string appNameKey, string sufixNamespace, string sufixNameClass, string methodName, params object[] parameters)
        {
            object returnObj = null;

            var moduleParent = Cache.Caching.SystemObjects.GetModuleByKey(appNameKey); 
            // Only a null nameSpace triggers the module lookup; an explicit value wins, and an
            // empty string is passed on and then rejected by the next check.
            if(nameSpace == null && moduleParent!=null && moduleParent.ModuleNamespace != null) { 
                nameSpace = moduleParent.ModuleNamespace;
            }
            if (!String.IsNullOrEmpty(nameSpace)) {
                // Compares the manifest module file name exactly and case-sensitively, so the
                // suffix must reproduce the dll name precisely, including the ".dll" ending added
                // here.
                var assemblyApp = AppDomain.CurrentDomain.GetAssemblies().FirstOrDefault(p => p.ManifestModule.Name == nameSpace + sufixNamespace + ".dll");
                if (assemblyApp != null)
                {
                    // The type name is the file name minus ".dll" plus sufixNameClass, so
                    // sufixNameClass has to start with its own separating dot.
                    var typeByNamespace = assemblyApp.GetType(assemblyApp.ManifestModule.Name.Replace(".dll", "") + sufixNameClass);
                    if (typeByNamespace != null)
                    {
                        // GetMethod(string) sees public methods only and throws
                        // AmbiguousMatchException when the type has several overloads with that
                        // name.
                        var methodToCall = typeByNamespace.GetMethod(methodName);
                        if (methodToCall != null)
                        {
                            // A new instance is built through the parameterless constructor on
                            // every call, so no state is kept between calls to the target class.
                            var createnewinstance = Activator.CreateInstance(typeByNamespace);
                            // Exceptions thrown by the target method arrive wrapped in a
                            // TargetInvocationException; parameters must match the method's
                            // signature in count and type.
                            returnObj = methodToCall.Invoke(createnewinstance, parameters);
                        }

                    }
                }
            }

            return returnObj;
        }

        /// <summary>
        /// Searches the other integrated modules for a record whose key is idItem and, from the
        /// first hit, builds or reuses a record of currentEntity in the current module, links both
        /// and returns the current record's key; returns null when no module holds idItem.
        /// </summary>
        public static Guid? SureCreateIntegratedItem(Guid idItem, string currentEntity, string currentEntitySet, string currentModule, string currentModuleNamespace, ContextRequest contextRequest)
        {
            Guid? createdId = null;

            IntegrationInfo integratedInfo = Integration.GetIntegratedInfo(currentEntity,
                currentModule, contextRequest);

            object objFinded = null;
            IntegrationItemInfo integrationItemFinded = null;
            // Both the entity key and the module key must differ from the current ones, so an
            // entry that shares either one with the current entity is not searched.
            foreach (var item in integratedInfo.IntegratedItems.Where(p => p.EntityKey != currentEntity && p.ModuleKey != currentModule))
            {
                // idItem is looked up as a key in each candidate's own entity set; the order of
                // IntegratedItems decides which module wins when more than one holds that id.
                objFinded = GetItemFromApp(item.EntityKey, item.EntitySetName, item.ModuleNamespace, idItem, contextRequest);
                if (objFinded != null)
                {
                    integrationItemFinded = item;
                    break;
                }
            }

            if (objFinded != null && integrationItemFinded != null)
            {
                // && binds tighter than ||, so this loads match objects that are either the
                // current entity in the current module or the found entity in its module.
                var lstDefObject = secSyncMatchDefObjectsBR.Instance.GetBy(p=>p.secBusinessObject.BusinessObjectKey == currentEntity && p.secBusinessObject.secModule.ModuleKey == currentModule || p.secBusinessObject.BusinessObjectKey== integrationItemFinded.EntityKey && p.secBusinessObject.secModule.ModuleKey == integrationItemFinded.ModuleKey);
                // The found item's own match object is the default link target unless a second
                // match object overrides it below.
                Guid? guidCurrentDefObj = integrationItemFinded.GuidSyncMatchDefObject;
                // With two or more rows, the first row whose business object key differs from
                // currentEntity and that has a match definition replaces the default; only the
                // entity key is compared here, not the module.
                if (lstDefObject.Count >= 2) {
                    var boMaster = lstDefObject.FirstOrDefault(p => p.secBusinessObject.BusinessObjectKey != currentEntity && p.secSyncMatchDef != null);
                    if (boMaster != null)
                    {
                        guidCurrentDefObj = boMaster.GuidSyncMatchDefObject;
                    }
                }

                // The unboxing cast needs the source record's key property to hold a Guid; a null
                // key, as when the type has no EntityInfoAttribute, makes it throw.
                Guid createdIntegrationId = (Guid)GetPropertyKeyValue(objFinded);
                // A blank instance of the current entity type, which FillIntegratedProperties then
                // fills with values mapped from the source record.
                var createdIntegratedEntity = GetNewInstanceItemFromApp(currentEntity, currentEntitySet, currentModuleNamespace, 
                    contextRequest);

                //Rellenamos las propiedades que puedan venir desde otro modulo
                createdIntegratedEntity = FillIntegratedProperties(currentEntity, currentModule, createdIntegratedEntity, 
                    (Guid)GetPropertyKeyValue(objFinded), guidCurrentDefObj.Value, contextRequest);

                var existsIntegratedEntity = false;
                // With UseSameId the new record takes the source record's key. Example: source key
                // K; the blank entity gets K, and if the current module already has a record K
                // that existing record is used and no create happens.
                if (integratedInfo.UseSameId)
                {
                    var namePropertyKey = GetPropertyKeyName(createdIntegratedEntity);
                    createdIntegratedEntity.GetType().GetProperty(namePropertyKey).SetValue(createdIntegratedEntity,
                        createdIntegrationId);
                    var objExists = GetItemFromApp(currentEntity, currentEntitySet, currentModuleNamespace,
                    createdIntegrationId, contextRequest);
                    if (objExists != null)
                    {
                        existsIntegratedEntity = true;
                        createdIntegratedEntity = objExists;
                    }
                }

                // Only a record not found above is created; the create overload used turns on the
                // flag passed to the BR constructor.
                if (existsIntegratedEntity == false)
                {
                    createdIntegratedEntity = CreateItemFromApp(currentEntity, currentEntitySet, currentModuleNamespace,
                    createdIntegratedEntity, contextRequest);
                }

                // The key is read back from the stored or reused record because Create returns the
                // saved entity, whose key is used for both the result and the link.
                Guid keyIntegratedEntity = (Guid)GetPropertyKeyValue(createdIntegratedEntity);
                createdId = keyIntegratedEntity;

                // Linking runs for new and reused records alike, handing over the chosen match
                // object and the source key so both records end up with the same integration id.
                CompleteIntegration(createdIntegratedEntity, GetPropertyKeyName(createdIntegratedEntity), 
                    currentEntity, currentEntitySet, currentModule, currentModuleNamespace,
                    guidCurrentDefObj.Value, createdIntegrationId, contextRequest);
            }

            return createdId;
        }

        /// <summary>
        /// Does the integrated create only when the current module has no record with key idItem;
        /// the record that gets created carries idItem as its key only under UseSameId.
        /// </summary>
        public static void SureCreateIfNotExistIntegratedItem(Guid idItem, string currentEntity, string currentEntitySet, string currentModule, string currentModuleNamespace, ContextRequest contextRequest)
        {
            if (GetItemFromApp(currentEntity, currentEntitySet, currentModuleNamespace,
                idItem, contextRequest) == null)
            {
                SureCreateIntegratedItem(idItem, currentEntity, currentEntitySet, currentModule, currentModuleNamespace, contextRequest);
            }
        }

        /// <summary>
        /// Returns the entity type's CompanyPropertyName from EntityInfoAttribute, or null when the
        /// attribute is absent; item must not be null.
        /// </summary>
        public static string GetPropertyNameCompany(object item)
        {   
            var att = MetadataAttributes.GetMyAttribute<EntityInfoAttribute>(item.GetType());
            string returnValue = null;
            if(att != null)
            {
                returnValue = att.CompanyPropertyName;
            }
            return returnValue;
        }

        /// <summary>
        /// usemode strips a "_&lt;usemode&gt;" suffix from the name before the type is resolved.
        /// Example: "Order_Edit" with usemode "Edit" becomes "Order". Replace removes every
        /// occurrence of "_Edit", not only the trailing one.
        /// </summary>
        public static string GetPropertyNameCompany(string entityName, string entitySetName, string usemode, string moduleNamespace, ContextRequest contextRequest)
        {
            if (!string.IsNullOrEmpty(usemode) && entityName.EndsWith(usemode))
            {
                entityName = entityName.Replace("_" + usemode, "");
            }
            // A throwaway instance is built only to read its type's attribute; nothing is saved.
            var item = Integration.GetNewInstanceItemFromApp(entityName, entitySetName, moduleNamespace, contextRequest);
            var att = MetadataAttributes.GetMyAttribute<EntityInfoAttribute>(item.GetType());
            string returnValue = null;
            if (att != null)
            {
                returnValue = att.CompanyPropertyName;
            }
            return returnValue;

        }
        /// <summary>
        /// Reports the attribute's IsFile flag; a type without EntityInfoAttribute counts as not a
        /// file.
        /// </summary>
        public static bool IsFile(string entityName, string entitySetName, string usemode, string moduleNamespace, ContextRequest contextRequest)
        {
            if (!string.IsNullOrEmpty(usemode) && entityName.EndsWith(usemode))
            {
                entityName = entityName.Replace("_" + usemode, "");
            }
            var item = Integration.GetNewInstanceItemFromApp(entityName, entitySetName, moduleNamespace, contextRequest);
            var att = MetadataAttributes.GetMyAttribute<EntityInfoAttribute>(item.GetType());
            bool returnValue = false;
            if (att != null)
            {
                returnValue = att.IsFile;
            }
            return returnValue;
        }
        /// <summary>
        /// Resolves the entity type from its namespace and name and returns the key property name
        /// declared in EntityInfoAttribute, or null without the attribute.
        /// </summary>
        public static string GetPropertyKeyName(string entityName, string entitySetName, string usemode, string moduleNamespace, ContextRequest contextRequest)
        {
            if (!string.IsNullOrEmpty(usemode) && entityName.EndsWith(usemode))
            {
                entityName = entityName.Replace("_" + usemode, "");
            }
            var item = Integration.GetNewInstanceItemFromApp(entityName, entitySetName, moduleNamespace, contextRequest);
            var att = MetadataAttributes.GetMyAttribute<EntityInfoAttribute>(item.GetType());
            string returnValue = null;
            if (att != null)
            {
                // Passing the name through GetProperty confirms the property exists; a
                // PropertyKeyName with no matching public property makes .Name throw.
                returnValue = item.GetType().GetProperty(att.PropertyKeyName).Name;
            }
            return returnValue;
        }

        /// <summary>
        /// Same lookup as the key name getter but for the attribute's ExtraSizeField, which must
        /// also name an existing public property.
        /// </summary>
        public static string GetPropertyExtraSize(string entityName, string entitySetName, string usemode, string moduleNamespace, ContextRequest contextRequest)
        {
            if (!string.IsNullOrEmpty(usemode) && entityName.EndsWith(usemode))
            {
                entityName = entityName.Replace("_" + usemode, "");
            }
            var item = Integration.GetNewInstanceItemFromApp(entityName, entitySetName, moduleNamespace, contextRequest);
            var att = MetadataAttributes.GetMyAttribute<EntityInfoAttribute>(item.GetType());
            string returnValue = null;
            if (att != null)
            {
                returnValue = item.GetType().GetProperty(att.ExtraSizeField).Name;
            }
            return returnValue;
        }

        /// <summary>
        /// Instance variant of the key name lookup, used where an entity object is already at hand.
        /// </summary>
        public static string GetPropertyKeyName(object obj)
        {
            var att = MetadataAttributes.GetMyAttribute<EntityInfoAttribute>(obj.GetType());
            string returnValue = null;
            if (att != null)
            {
                returnValue = obj.GetType().GetProperty(att.PropertyKeyName).Name;
            }
            return returnValue;
        }

        /// <summary>
        /// Splits the attribute's comma-separated RequiredProperties without trimming, so "Code,
        /// Name" yields "Code" and " Name"; returns null when the attribute or the list is missing
        /// or empty.
        /// </summary>
        public static string[] GetRequiredPropertyNames(object obj)
        {
            var att = MetadataAttributes.GetMyAttribute<EntityInfoAttribute>(obj.GetType());
            string[] returnValue = null;
            if (att != null  && !String.IsNullOrEmpty(att.RequiredProperties))
            {
                returnValue = att.RequiredProperties.Split(char.Parse(","));
            }
            return returnValue;
        }

        /// <summary>
        /// Returns the boxed key value of obj, or null when its type has no EntityInfoAttribute;
        /// callers in this class unbox it as a Guid.
        /// </summary>
        public static object GetPropertyKeyValue(object obj)
        {
            var att = MetadataAttributes.GetMyAttribute<EntityInfoAttribute>(obj.GetType());
            object returnValue = null;
            if (att != null)
            {
                returnValue = obj.GetType().GetProperty(att.PropertyKeyName).GetValue(obj);
            }
            return returnValue;
        }

        /// <summary>
        /// Builds the list of search results shown across integrated modules: records from
        /// different modules that share an IntegrationID are merged into one IntegratedItem, each
        /// listing the modules it was found in.
        /// </summary>
        public static List<IntegratedItem> GetMergedEntitiesItemsForTextSearch(List<IMyIntegratedEntity> currentResults, 
            string currentEntity, string currentModule, string textFinded, int? pageSize, int? page, string orderBy, string orderDir,
            ContextRequest contextRequest)
        {
            List<IntegratedItem> returnValue = new List<IntegratedItem>();

            // An integration definition without a type is treated as "common-sync".
            string integrationType = "common-sync";

            IntegrationInfo integratedInfo = Integration.GetIntegratedInfo(currentEntity,
                currentModule, contextRequest);

            // This entry is null when the current entity is not among IntegratedItems, for example
            // when its module is not one of the user's modules; the null is then added to every
            // current result's Integrations.
            var basicIntegratedItem = integratedInfo.IntegratedItems.FirstOrDefault(p => p.EntityKey == currentEntity && p.ModuleKey == currentModule);

            if (!String.IsNullOrEmpty(integratedInfo.IntegrationType))
            {
                integrationType = integratedInfo.IntegrationType;
            }

            if (integrationType == "common-sync")
            {
                // Each current result becomes its own entry; its Id property must return a string
                // in Guid format, since it is cast to String and parsed.
                foreach (var objResult in currentResults)
                {
                    IntegratedItem itemIntegrated = new IntegratedItem();
                    itemIntegrated.IntegrationID = objResult.IntegrationID;
                    itemIntegrated.Title = objResult.ToString();
                    itemIntegrated.Integrations.Add(basicIntegratedItem);
                    itemIntegrated.Id = Guid.Parse((String)objResult.GetType().GetProperty("Id").GetValue(objResult));
                    returnValue.Add(itemIntegrated);
                }
            }

            if (integrationType == "common-sync")
            {
                // Same filter as in SureCreateIntegratedItem: modules or entities sharing a key
                // with the current one are skipped.
                foreach (var item in integratedInfo.IntegratedItems.Where(p => p.ModuleKey != currentModule && p.EntityKey != currentEntity))
                {
                    // Every other module is queried with the same text, paging and order, so
                    // paging applies per module. Example: pageSize 10 with two other modules can
                    // add up to 20 results to the current page.
                    foreach (var objResult in GetItemsFromAppController(item.EntityKey, item.EntitySetName,
                        item.ModuleNamespace, textFinded, pageSize, page, orderBy, orderDir, contextRequest))
                    {
                        IntegratedItem frontItem = null;
                        // A result with no IntegrationID never merges and always becomes a new
                        // entry; one whose IntegrationID matches an existing entry only adds its
                        // module to that entry.
                        if (objResult.IntegrationID != null)
                        {
                            frontItem = returnValue.FirstOrDefault(p => p.IntegrationID == objResult.IntegrationID);
                        }
                        if (frontItem != null)
                        {
                            frontItem.Integrations.Add(item);
                        }
                        else
                        {
                            IntegratedItem itemIntegrated = new IntegratedItem();
                            itemIntegrated.IntegrationID = objResult.IntegrationID;
                            itemIntegrated.Title = objResult.ToString();
                            itemIntegrated.Integrations.Add(item);
                            itemIntegrated.Id = Guid.Parse((String)objResult.GetType().GetProperty("Id").GetValue(objResult));
                            returnValue.Add(itemIntegrated);
                        }
                    }
                }
            }
            else if (integrationType.Contains("globaldata"))
            {
                if (integratedInfo.UniqueDirectionObject != null)
                {
                    // The lookup runs over IntegratedItems, which holds only match objects whose
                    // module is in the user's module list, including the security module that
                    // GetIntegratedInfo adds for global types.
                    var staticIntegratedItem = integratedInfo.IntegratedItems.FirstOrDefault(p => p.GuidSyncMatchDefObject == integratedInfo.UniqueDirectionObject);

                    foreach (var objResult in GetItemsFromAppController(staticIntegratedItem.EntityKey, staticIntegratedItem.EntitySetName,
                        staticIntegratedItem.ModuleNamespace, textFinded, pageSize, page, orderBy, orderDir, contextRequest))
                    {
                        IntegratedItem frontItem = null;
                        if (objResult.IntegrationID != null)
                        {
                            frontItem = returnValue.FirstOrDefault(p => p.IntegrationID == objResult.IntegrationID);
                        }
                        if (frontItem != null)
                        {
                            frontItem.Integrations.Add(staticIntegratedItem);
                        }
                        else
                        {
                            IntegratedItem itemIntegrated = new IntegratedItem();
                            itemIntegrated.IntegrationID = objResult.IntegrationID;
                            // Company-user results carry avatar and contact data; the result type
                            // must expose UrlImage, UserName and Email properties, and null values
                            // leave the matching fields unset.
                            if (integrationType.Contains("companyuser"))
                            {
                                var urlImage = objResult.GetType().GetProperty("UrlImage").GetValue(objResult);
                                var userName = objResult.GetType().GetProperty("UserName").GetValue(objResult);
                                var email = objResult.GetType().GetProperty("Email").GetValue(objResult);
                                if (urlImage != null)
                                {
                                    itemIntegrated.UrlImage = urlImage.ToString();
                                }
                                if (userName != null)
                                {
                                    itemIntegrated.UserName = userName.ToString();
                                }
                                if (email != null)
                                {
                                    itemIntegrated.Email = email.ToString();
                                }
                            }
                            itemIntegrated.Title = objResult.ToString();
                            itemIntegrated.Integrations.Add(staticIntegratedItem);
                            itemIntegrated.Id = Guid.Parse((String)objResult.GetType().GetProperty("Id").GetValue(objResult));
                            returnValue.Add(itemIntegrated);
                        }
                    }
                }
            }
            
            return returnValue;
        }

        /// <summary>
        /// Links an existing current-module record to another record through CompleteIntegration;
        /// the business object for currentEntity in currentModule must exist, since
        /// FirstOrDefault's result is used without a check.
        /// </summary>
        public static void SetIntegrationTwoItems(string currentModule, string currentEntity, Guid idCurrentItem, Guid idObjectIntegration, Guid idOtherItem, ContextRequest contextRequest) {
            var bo = secBusinessObjectsBR.Instance.GetBy(p => p.BusinessObjectKey == currentEntity
                    && p.secModule.ModuleKey == currentModule, contextRequest).FirstOrDefault();
            var itemByOperation = GetItemFromApp(currentEntity, bo.EntitySetName, bo.secModule.ModuleNamespace,
                idCurrentItem, contextRequest);

            // Types without EntityInfoAttribute are skipped silently and no link is written.
            var att = MetadataAttributes.GetMyAttribute<EntityInfoAttribute>(itemByOperation.GetType());
            if (att != null)
            {
                CompleteIntegration(itemByOperation, att.PropertyKeyName, bo.BusinessObjectKey, bo.EntitySetName,
                    bo.secModule.ModuleKey, bo.secModule.ModuleNamespace,
                    idObjectIntegration, idOtherItem, contextRequest);
            }
        }

        /// <summary>
        /// Runs a list query through the module's MVC controller GetBy method and keeps only
        /// results implementing IMyIntegratedEntity, whose IntegrationID drives the merge in the
        /// text search.
        /// </summary>
        public static List<IMyIntegratedEntity> GetItemsFromAppController(string entityName, string entitySetName, string moduleNamespace, string filter, int? pageSize, int? page, string orderBy, string orderDir,
            ContextRequest contextRequest)
        {
            var assemblyBO = AppDomain.CurrentDomain.GetAssemblies().FirstOrDefault(p => p.FullName.Contains(moduleNamespace + ".BusinessObjects"));

            var assemblyWebMvc = AppDomain.CurrentDomain.GetAssemblies().FirstOrDefault(p => p.FullName.Contains(moduleNamespace + ".Web.Mvc"));

            // Replaces CustomQuery on the caller's ContextRequest with a new instance, so any
            // custom query set before the call is lost for later use of that request too.
            contextRequest.CustomQuery = new CustomQuery();
            // The controller type name follows
            // "<namespace>.Web.Mvc.Controllers.<EntitySet>Controller" and is built with its
            // parameterless constructor.
            var typeController = assemblyWebMvc.GetType((moduleNamespace + ".Web.Mvc.Controllers." + entitySetName + "Controller"));

            var controllerInstance = Activator.CreateInstance(typeController);

            // A filter without "|" gets one prepended, so "abc" becomes "|abc"; filter must not be
            // null.
            if (!filter.Contains("|"))
            {
                filter = "|" + filter;
            }
            return ((IList)typeController.InvokeMember("GetBy",
       BindingFlags.Instance | BindingFlags.Public | BindingFlags.InvokeMethod,
       null, controllerInstance,
       new object[] { filter, pageSize, page, orderBy, orderDir, contextRequest })).OfType<IMyIntegratedEntity>().ToList();
        }

        /// <summary>
        /// Same controller query as above but leaves CustomQuery untouched and keeps every non-null
        /// result, since OfType&lt;object&gt; drops only nulls.
        /// </summary>
        public static List<object> GetModelItemsFromApp(string entityName, string entitySetName, string moduleNamespace, string filter, int? pageSize, int? page, string orderBy, string orderDir,
            ContextRequest contextRequest)
        {
            var assemblyBO = AppDomain.CurrentDomain.GetAssemblies().FirstOrDefault(p => p.FullName.Contains(moduleNamespace + ".BusinessObjects"));

            var assemblyWebMvc = AppDomain.CurrentDomain.GetAssemblies().FirstOrDefault(p => p.FullName.Contains(moduleNamespace + ".Web.Mvc"));

            var typeController = assemblyWebMvc.GetType((moduleNamespace + ".Web.Mvc.Controllers." + entitySetName + "Controller"));

            var controllerInstance = Activator.CreateInstance(typeController);

            if (!filter.Contains("|"))
            {
                filter = "|" + filter;
            }
            return ((IList)typeController.InvokeMember("GetBy",
       BindingFlags.Instance | BindingFlags.Public | BindingFlags.InvokeMethod,
       null, controllerInstance,
       new object[] { filter, pageSize, page, orderBy, orderDir, contextRequest })).OfType<object>().ToList();
        }

        /// <summary>
        /// Only the namespace and entity name are used; the type
        /// "&lt;namespace&gt;.BusinessObjects.&lt;entityName&gt;" must exist and have a
        /// parameterless constructor.
        /// </summary>
        public static object GetNewInstanceItemFromApp(string entityName, string entitySetName, string moduleNamespace,
            ContextRequest contextRequest)
        {
            var assemblyBO = AppDomain.CurrentDomain.GetAssemblies().FirstOrDefault(p => p.FullName.Contains(moduleNamespace + ".BusinessObjects"));

            return Activator.CreateInstance(assemblyBO.GetType((moduleNamespace + ".BusinessObjects."+ entityName)));
        }

        /// <summary>
        /// Loads records through the BR class's GetBy(query, contextRequest, "") and keeps only
        /// those implementing IMyEntity.
        /// </summary>
        public static List<object> GetItemsFromApp(string entityName, string entitySetName, string moduleNamespace, string query,
            ContextRequest contextRequest)
        {
            var assemblyBO = AppDomain.CurrentDomain.GetAssemblies().FirstOrDefault(p => p.FullName.Contains(moduleNamespace + ".BusinessObjects"));
            Assembly assemblyBR = null;
            // BR classes of the Security namespace are looked up in the core dll, not in a
            // separate "<namespace>.BR" assembly; the same rule repeats in every BR helper below.
            if (moduleNamespace == "SOLLAVO.Core.Security")
            {
                assemblyBR = AppDomain.CurrentDomain.GetAssemblies().FirstOrDefault(p => p.ManifestModule.Name.Contains("SOLLAVO.Core.dll"));  
            }
            else { 
                assemblyBR = AppDomain.CurrentDomain.GetAssemblies().FirstOrDefault(p => p.FullName.Contains(moduleNamespace + ".BR"));
            }
            // The BR type name follows "<namespace>.BR.<EntitySet>BR" and must offer a constructor
            // taking one bool.
            var typeBr = assemblyBR.GetType((moduleNamespace + ".BR." + entitySetName + "BR"));

            // Without a request or without a company on it, the BR is built with the bool set to
            // true.
            bool safeMode = false;
            if (contextRequest == null || contextRequest.Company == null)
                safeMode = true;

            var brInstance = Activator.CreateInstance(typeBr, safeMode);
            var returnValue = ((IList)typeBr.InvokeMember("GetBy",
       BindingFlags.Instance | BindingFlags.Public | BindingFlags.InvokeMethod,
       null, brInstance,
       new object[] { query, contextRequest, "" })).OfType<IMyEntity>().ToList<Object>();
            return returnValue;
        }


        /// <summary>
        /// Same BR resolution as GetItemsFromApp, but calls GetCount(query, contextRequest) and
        /// unboxes the result as an int.
        /// </summary>
        public static int GetCountItemsFromApp(string entityName, string entitySetName, string moduleNamespace, string query,
            ContextRequest contextRequest)
        {
            var assemblyBO = AppDomain.CurrentDomain.GetAssemblies().FirstOrDefault(p => p.FullName.Contains(moduleNamespace + ".BusinessObjects"));

            Assembly assemblyBR = null;
            if (moduleNamespace == "SOLLAVO.Core.Security")
            {
                assemblyBR = AppDomain.CurrentDomain.GetAssemblies().FirstOrDefault(p => p.ManifestModule.Name.Contains("SOLLAVO.Core.dll"));
            }
            else {
                assemblyBR = AppDomain.CurrentDomain.GetAssemblies().FirstOrDefault(p => p.FullName.Contains(moduleNamespace + ".BR"));
            }
            var typeBr = assemblyBR.GetType((moduleNamespace + ".BR." + entitySetName + "BR"));

            bool safeMode = false;
            if (contextRequest == null || contextRequest.Company == null)
                safeMode = true;

            var brInstance = Activator.CreateInstance(typeBr, safeMode);
            var returnValue = (int)typeBr.InvokeMember("GetCount",
       BindingFlags.Instance | BindingFlags.Public | BindingFlags.InvokeMethod,
       null, brInstance,
       new object[] { query, contextRequest});
            return returnValue;
        }

        /// <summary>
        /// Calls the BR's GetFromOperation with function, query, a null third argument, fields and
        /// the request, and returns whatever it yields.
        /// </summary>
        public static object GetFromOperation(string function, string entityName, string entitySetName, string moduleNamespace, string query, string fields,
            ContextRequest contextRequest)
        {
            var assemblyBO = AppDomain.CurrentDomain.GetAssemblies().FirstOrDefault(p => p.FullName.Contains(moduleNamespace + ".BusinessObjects"));

            Assembly assemblyBR = null;
            if (moduleNamespace == "SOLLAVO.Core.Security")
            {
                assemblyBR = AppDomain.CurrentDomain.GetAssemblies().FirstOrDefault(p => p.ManifestModule.Name.Contains("SOLLAVO.Core.dll"));
            }
            else {
                assemblyBR = AppDomain.CurrentDomain.GetAssemblies().FirstOrDefault(p => p.FullName.Contains(moduleNamespace + ".BR"));
            }
            
            var typeOperation = assemblyBR.GetType((moduleNamespace + ".BR." + entitySetName + "BR"));

            bool safeMode = false;
            if (contextRequest == null || contextRequest.Company == null)
                safeMode = true;

            var operationInstance = Activator.CreateInstance(typeOperation, safeMode);
            var returnValue = typeOperation.InvokeMember("GetFromOperation",
       BindingFlags.Instance | BindingFlags.Public | BindingFlags.InvokeMethod,
       null, operationInstance,
       new object[] { function, query, null, fields, contextRequest});
            return returnValue;
        }

        /// <summary>
        /// Shortest overload: no usemode and no includes, both passed on as null.
        /// </summary>
        public static object GetItemFromApp(string entityName, string entitySetName, string moduleNamespace, Guid idItem,
            ContextRequest contextRequest)
        {
            return GetItemFromApp(entityName, entitySetName, moduleNamespace, idItem, null, contextRequest);
        }

        public static object GetItemFromApp(string entityName, string entitySetName, string moduleNamespace, Guid idItem, string usemode,
            ContextRequest contextRequest)
        {
            return GetItemFromApp(entityName, entitySetName, moduleNamespace, idItem, usemode, null, contextRequest);
        }

        /// <summary>
        /// Fetches one record by key through the BR's GetByKey; callers in this class treat a null
        /// result as a missing record.
        /// </summary>
        public static object GetItemFromApp(string entityName, string entitySetName, string moduleNamespace, Guid idItem, string usemode, string includes, 
            ContextRequest contextRequest)
        {
            var assemblyBO = AppDomain.CurrentDomain.GetAssemblies().FirstOrDefault(p => p.FullName.Contains(moduleNamespace + ".BusinessObjects"));

            Assembly assemblyBR = null;
            if (moduleNamespace == "SOLLAVO.Core.Security")
            {
                assemblyBR = AppDomain.CurrentDomain.GetAssemblies().FirstOrDefault(p => p.ManifestModule.Name.Contains("SOLLAVO.Core.dll"));
            }
            else {
                assemblyBR = AppDomain.CurrentDomain.GetAssemblies().FirstOrDefault(p => p.FullName.Contains(moduleNamespace + ".BR"));
            }
            
            var typeBr = assemblyBR.GetType((moduleNamespace + ".BR." + entitySetName + "BR"));
            // Unlike GetItemsFromApp, the BR is always built with true here, whatever the request
            // holds.
            var brInstance = Activator.CreateInstance(typeBr, true);
            var returnValue = typeBr.InvokeMember("GetByKey",
       BindingFlags.Instance | BindingFlags.Public | BindingFlags.InvokeMethod,
       null, brInstance,
       new object[] { idItem, usemode, contextRequest, includes });
            return returnValue;
        } 

        /// <summary>
        /// Deletes through the BR's Delete(item) with no request; the BR is built with true and its
        /// return value is ignored.
        /// </summary>
        public static void DeleteItemFromApp(string entityName, string entitySetName, string moduleNamespace, object item)
        {
            var assemblyBO = AppDomain.CurrentDomain.GetAssemblies().FirstOrDefault(p => p.FullName.Contains(moduleNamespace + ".BusinessObjects"));

            Assembly assemblyBR = null;
            if (moduleNamespace == "SOLLAVO.Core.Security")
            {
                assemblyBR = AppDomain.CurrentDomain.GetAssemblies().FirstOrDefault(p => p.ManifestModule.Name.Contains("SOLLAVO.Core.dll"));
            }
            else {
                assemblyBR = AppDomain.CurrentDomain.GetAssemblies().FirstOrDefault(p => p.FullName.Contains(moduleNamespace + ".BR"));
            }
            var typeBr = assemblyBR.GetType((moduleNamespace + ".BR." + entitySetName + "BR"));
            var brInstance = Activator.CreateInstance(typeBr, true);
            var returnValue = typeBr.InvokeMember("Delete",
       BindingFlags.Instance | BindingFlags.Public | BindingFlags.InvokeMethod,
       null, brInstance,
       new object[] { item});
        }

        /// <summary>
        /// Overload without a request, which makes the main overload pick the UpdateAgile signature
        /// that takes no ContextRequest.
        /// </summary>
        public static void UpdateItemFromApp(string entityName, string entitySetName, string moduleNamespace, object item, params string[] specificProperties)
        {
            UpdateItemFromApp(entityName, entitySetName, moduleNamespace, item, null, specificProperties);
        }

        public static void UpdateItemsFromApp(string entityName, string entitySetName, string moduleNamespace, string usemode, List<object> items, params string[] specificProperties)
        {
            UpdateItemsFromApp(entityName, entitySetName, moduleNamespace, usemode, items, null, specificProperties);
        }

        /// <summary>
        /// specificProperties names the properties to save; the update goes through the BR's
        /// UpdateAgile.
        /// </summary>
        public static void UpdateItemFromApp(string entityName, string entitySetName, string moduleNamespace, object item, ContextRequest contextRequest, params string[] specificProperties)
        {
            var assemblyBO = AppDomain.CurrentDomain.GetAssemblies().FirstOrDefault(p => p.FullName.Contains(moduleNamespace + ".BusinessObjects"));

            Assembly assemblyBR = null;
            if (moduleNamespace == "SOLLAVO.Core.Security")
            {
                assemblyBR = AppDomain.CurrentDomain.GetAssemblies().FirstOrDefault(p => p.ManifestModule.Name.Contains("SOLLAVO.Core.dll"));  
            }
            else { 
                assemblyBR = AppDomain.CurrentDomain.GetAssemblies().FirstOrDefault(p => p.FullName.Contains(moduleNamespace + ".BR"));
            }
            var typeBr = assemblyBR.GetType((moduleNamespace + ".BR." + entitySetName + "BR"));
            var brInstance = Activator.CreateInstance(typeBr, true);
            // InvokeMember binds by argument count and types, so a null request cannot be passed
            // into the three-argument signature and the two-argument one is used instead.
            if (contextRequest != null)
            {
                var returnValue = typeBr.InvokeMember("UpdateAgile",
           BindingFlags.Instance | BindingFlags.Public | BindingFlags.InvokeMethod,
           null, brInstance,
           new object[] { item, contextRequest, specificProperties });
            }
            else
            {
                var returnValue = typeBr.InvokeMember("UpdateAgile",
           BindingFlags.Instance | BindingFlags.Public | BindingFlags.InvokeMethod,
           null, brInstance,
           new object[] { item, specificProperties });
            }
        }

        /// <summary>
        /// Bulk update: each item is converted into the module's entity type keeping only the
        /// named, key and required properties, then handed to the BR's UpdateBulk in one call.
        /// </summary>
        public static void UpdateItemsFromApp(string entityName, string entitySetName, string moduleNamespace, string usemode, List<object> items, ContextRequest contextRequest, params string[] specificProperties)
        {
            var assemblyBO = AppDomain.CurrentDomain.GetAssemblies().FirstOrDefault(p => p.FullName.Contains(moduleNamespace + ".BusinessObjects"));

            Assembly assemblyBR = null;
            if (moduleNamespace == "SOLLAVO.Core.Security")
            {
                assemblyBR = AppDomain.CurrentDomain.GetAssemblies().FirstOrDefault(p => p.ManifestModule.Name.Contains("SOLLAVO.Core.dll"));
            }
            else {
                assemblyBR = AppDomain.CurrentDomain.GetAssemblies().FirstOrDefault(p => p.FullName.Contains(moduleNamespace + ".BR"));
            }
            var typeBr = assemblyBR.GetType((moduleNamespace + ".BR." + entitySetName + "BR"));
            var brInstance = Activator.CreateInstance(typeBr, true);

            // The usemode suffix is removed only from the entity type name; the BR type above was
            // already resolved from entitySetName.
            if (!String.IsNullOrEmpty(usemode) && entityName.EndsWith(usemode))
            {
                entityName = entityName.Replace("_" + usemode, "");
            }

            var typeObject = assemblyBO.GetType((moduleNamespace + ".BusinessObjects." + entityName));
            var objectInstance = Activator.CreateInstance(typeObject);
            string keyProperty = GetPropertyKeyName(objectInstance);
            string[] requiredProperties = GetRequiredPropertyNames(objectInstance);

            // Example: specificProperties ["Name"], key "Id", RequiredProperties "Code,Name" gives
            // ["Name", "Id", "Code"]; the key is added without a duplicate check, required names
            // only when not yet present.
            var propertiesToConvert = specificProperties.ToList();
            propertiesToConvert.Add(keyProperty);
            if (requiredProperties != null)
            {
                foreach (var requiredProperty in requiredProperties)
                {
                    if (!propertiesToConvert.Contains(requiredProperty))
                    {
                        propertiesToConvert.Add(requiredProperty);
                    }
                }
            }

            // Conversion receives the widened list, so key and required values are copied into
            // each converted item along with the named properties.
            var convertedItems = Entities.Utils.ConvertList(items, typeObject, propertiesToConvert.ToArray());

            // UpdateBulk gets the converted list and the original specificProperties, not the
            // widened list.
            var invokeParameters = new List<object>();
            invokeParameters.Add(convertedItems);
            invokeParameters.Add(specificProperties);

            if (contextRequest != null)
            {
                var returnValue = typeBr.InvokeMember("UpdateBulk",
           BindingFlags.Instance | BindingFlags.Public | BindingFlags.InvokeMethod,
           null, brInstance,
           invokeParameters.ToArray());
            }
            else
            {
                var returnValue = typeBr.InvokeMember("UpdateBulk",
           BindingFlags.Instance | BindingFlags.Public | BindingFlags.InvokeMethod,
           null, brInstance,
           invokeParameters.ToArray());
            }
        }

        /// <summary>
        /// Returns the attribute's CreatedDatePropertyName after the same usemode stripping, or
        /// null without the attribute.
        /// </summary>
        public static string GetPropertyNameCreatedDate(string entityName, string entitySetName, string usemode, string moduleNamespace, ContextRequest contextRequest)
        {
            if (!string.IsNullOrEmpty(usemode) && entityName.EndsWith(usemode))
            {
                entityName = entityName.Replace("_" + usemode, "");
            }
            var item = Integration.GetNewInstanceItemFromApp(entityName, entitySetName, moduleNamespace, contextRequest);
            var att = MetadataAttributes.GetMyAttribute<EntityInfoAttribute>(item.GetType());
            string returnValue = null;
            if (att != null)
            {
                returnValue = att.CreatedDatePropertyName;
            }
            return returnValue;
        }

        /// <summary>
        /// Returns the attribute's UpdatedDatePropertyName, or null without the attribute.
        /// </summary>
        public static string GetPropertyNameUpdatedDate(string entityName, string entitySetName, string usemode, string moduleNamespace, ContextRequest contextRequest)
        {
            if (!string.IsNullOrEmpty(usemode) && entityName.EndsWith(usemode))
            {
                entityName = entityName.Replace("_" + usemode, "");
            }
            var item = Integration.GetNewInstanceItemFromApp(entityName, entitySetName, moduleNamespace, contextRequest);
            var att = MetadataAttributes.GetMyAttribute<EntityInfoAttribute>(item.GetType());
            string returnValue = null;
            if (att != null)
            {
                returnValue = att.UpdatedDatePropertyName;
            }
            return returnValue;
        }

        /// <summary>
        /// Returns the attribute's CreatedByPropertyName, or null without the attribute.
        /// </summary>
        public static string GetPropertyNameCreatedBy(string entityName, string entitySetName, string usemode, string moduleNamespace, ContextRequest contextRequest)
        {
            if (!string.IsNullOrEmpty(usemode) && entityName.EndsWith(usemode))
            {
                entityName = entityName.Replace("_" + usemode, "");
            }
            var item = Integration.GetNewInstanceItemFromApp(entityName, entitySetName, moduleNamespace, contextRequest);
            var att = MetadataAttributes.GetMyAttribute<EntityInfoAttribute>(item.GetType());
            string returnValue = null;
            if (att != null)
            {
                returnValue = att.CreatedByPropertyName;
            }
            return returnValue;
        }

        /// <summary>
        /// Returns the attribute's UpdatedByPropertyName, or null without the attribute.
        /// </summary>
        public static string GetPropertyNameUpdatedBy(string entityName, string entitySetName, string usemode, string moduleNamespace, ContextRequest contextRequest)
        {
            if (!string.IsNullOrEmpty(usemode) && entityName.EndsWith(usemode))
            {
                entityName = entityName.Replace("_" + usemode, "");
            }
            var item = Integration.GetNewInstanceItemFromApp(entityName, entitySetName, moduleNamespace, contextRequest);
            var att = MetadataAttributes.GetMyAttribute<EntityInfoAttribute>(item.GetType());
            string returnValue = null;
            if (att != null)
            {
                returnValue = att.UpdatedByPropertyName;
            }
            return returnValue;
        }

        /// <summary>
        /// Returns the attribute's DeletedPropertyName, or null without the attribute.
        /// </summary>
        public static string GetPropertyNameDeleted(string entityName, string entitySetName, string usemode, string moduleNamespace, ContextRequest contextRequest)
        {
            if (!string.IsNullOrEmpty(usemode) && entityName.EndsWith(usemode))
            {
                entityName = entityName.Replace("_" + usemode, "");
            }
            var item = Integration.GetNewInstanceItemFromApp(entityName, entitySetName, moduleNamespace, contextRequest);
            var att = MetadataAttributes.GetMyAttribute<EntityInfoAttribute>(item.GetType());
            string returnValue = null;
            if (att != null)
            {
                returnValue = att.DeletedPropertyName;
            }
            return returnValue;
        }

        /// <summary>
        /// Defaults preventSecurityRestrictions to true.
        /// </summary>
        public static object CreateItemFromApp(string entityName, string entitySetName, string moduleNamespace, object item,
            ContextRequest contextRequest)
        {
            return CreateItemFromApp(entityName, entitySetName, moduleNamespace, item, contextRequest, true);
        }

        public static object CreateItemFromApp(string entityName, string entitySetName, string moduleNamespace, object item,
            ContextRequest contextRequest, bool preventSecurityRestrictions)
        {
            var assemblyBO = AppDomain.CurrentDomain.GetAssemblies().FirstOrDefault(p => p.FullName.Contains(moduleNamespace + ".BusinessObjects"));
            Assembly assemblyBR = null;
            if (moduleNamespace == "SOLLAVO.Core.Security")
            {
                assemblyBR = AppDomain.CurrentDomain.GetAssemblies().FirstOrDefault(p => p.ManifestModule.Name.Contains("SOLLAVO.Core.dll"));  
            }
            else { 
                assemblyBR = AppDomain.CurrentDomain.GetAssemblies().FirstOrDefault(p => p.FullName.Contains(moduleNamespace + ".BR"));
            }
            var typeBr = assemblyBR.GetType((moduleNamespace + ".BR." + entitySetName + "BR"));

            // The flag fills the same single bool constructor slot that other helpers fill with
            // safeMode or true.
            var brInstance = Activator.CreateInstance(typeBr, preventSecurityRestrictions);
            var returnValue = typeBr.InvokeMember("Create",
       BindingFlags.Instance | BindingFlags.Public | BindingFlags.InvokeMethod,
       null, brInstance,
       new object[] { item, contextRequest});
            return returnValue;
        }

        /// <summary>
        /// idObjectIntegration is the match object of the other record and idItemForIntegrate its
        /// key. The other record gets an integration id (kept or newly made), a secSyncIntegrator
        /// and a secSyncItem for it are ensured, then createdIntegratedEntity gets the same id and
        /// its own secSyncItem.
        /// </summary>
        public static void CompleteIntegration(object createdIntegratedEntity, string propertyKeyName, 
            string entityName, string entitySetName, string moduleKey, string moduleNamespace,
            Guid idObjectIntegration, Guid idItemForIntegrate, ContextRequest contextRequest)
        {
            // The include expressions load the module, the definition's match objects, the match
            // property definitions and the business object along with each row, since later steps
            // read all of them.
            var LstMatchDefObjectOtherItem = secSyncMatchDefObjectsBR.Instance
                .GetBy(p => p.GuidSyncMatchDefObject == idObjectIntegration, contextRequest,
                    i => i.secSyncMatchProperties.First().secBizObjProperty.secBusinessObject.secModule,
                    i => i.secSyncMatchDef.secSyncMatchDefObjects,
                    i => i.secSyncMatchProperties.First().secSyncMatchDefProp,
                    i => i.secBusinessObject);

            Guid? integrationID = null;

            // Without a match object for idObjectIntegration the method does nothing.
            var matchEntityExistent = LstMatchDefObjectOtherItem.FirstOrDefault();
            if (matchEntityExistent != null)
            {
                secSyncIntegrator syncIntegrator = null;
                // The other record is read from its own module by its key; if it is missing,
                // integrationID stays null and nothing is written.
                var itemByOperation = GetItemFromApp(matchEntityExistent.secBusinessObject.BusinessObjectKey,
                    matchEntityExistent.secBusinessObject.EntitySetName,
                    matchEntityExistent.secBusinessObject.secModule.ModuleNamespace, 
                    idItemForIntegrate, contextRequest);

                if (itemByOperation != null)
                {
                    // The integration property defaults to "IntegrationID" unless the record
                    // type's attribute names another one.
                    var integrationPropertyName = "IntegrationID";
                    var att = MetadataAttributes.GetMyAttribute<EntityInfoAttribute>(itemByOperation.GetType());
                    if (att != null && !String.IsNullOrEmpty(att.IntegrationProperty))
                    {
                        integrationPropertyName = att.IntegrationProperty;
                    }

                    // A record type lacking that property is skipped, leaving integrationID null.
                    if (itemByOperation.GetType().GetProperty(integrationPropertyName) != null)
                    {
                        var syncIntegratorIdentifier = itemByOperation.GetType().GetProperty(integrationPropertyName).GetValue(itemByOperation);
                        // The record already has an id: its integrator row is looked up by that id
                        // and created with the same Guid when missing.
                        if (syncIntegratorIdentifier != null)
                        {
                            integrationID = (Guid)syncIntegratorIdentifier;
                            syncIntegrator = secSyncIntegratorsBR.Instance
                                .GetBy(p => p.GuidSyncIntegrator == integrationID)
                                .FirstOrDefault();
                            bool createSyncIntegrator = false;
                            if (syncIntegrator == null)
                            {
                                syncIntegrator = new secSyncIntegrator();
                                syncIntegrator.secSyncMatchDef = matchEntityExistent.secSyncMatchDef;
                                // The new integrator takes the integration id already on the
                                // record. The value written back below and to the created entity
                                // is that same integrationID.
                                syncIntegrator.GuidSyncIntegrator = integrationID.Value;
                                syncIntegrator = secSyncIntegratorsBR.Instance.Create(syncIntegrator, contextRequest);
                                createSyncIntegrator = true;
                                
                            }

                            secSyncItem currentItem = null;
                            bool createSyncItem = false;

                            // A new integrator cannot have items yet, so the lookup is skipped and
                            // an item is created straight away.
                            if (createSyncIntegrator)
                            {
                                createSyncItem = true;
                            }
                            else
                            {
                                // Otherwise an existing item for this key, match object and
                                // integrator is reused, so repeated calls do not add duplicate
                                // items.
                                currentItem = secSyncItemsBR.Instance.GetBy(p => p.OrigId == idItemForIntegrate
                                        && p.secSyncMatchDefObject.GuidSyncMatchDefObject == idObjectIntegration
                                        && p.secSyncIntegrator.GuidSyncIntegrator == syncIntegrator.GuidSyncIntegrator,
                                    contextRequest).FirstOrDefault();
                                if (currentItem == null)
                                {
                                    createSyncItem = true;
                                }
                            }

                            if (createSyncItem)
                            {
                                currentItem = new secSyncItem();
                                currentItem.secSyncIntegrator = syncIntegrator;
                                currentItem.OrigId = idItemForIntegrate;
                                // The item points to its match object through a new object
                                // carrying only the Guid, not through the loaded
                                // matchEntityExistent.
                                currentItem.secSyncMatchDefObject = new secSyncMatchDefObject
                                {
                                    GuidSyncMatchDefObject = idObjectIntegration
                                };
                                currentItem = secSyncItemsBR.Instance.Create(currentItem, contextRequest);
                            }

                            // The property is set to the value it already held and only that
                            // property is saved, and only when the integrator was new and the
                            // module is known.
                            if (createSyncIntegrator && matchEntityExistent.secBusinessObject != null &&
                                matchEntityExistent.secBusinessObject.secModule != null)
                            {
                                itemByOperation.GetType().GetProperty(integrationPropertyName).SetValue(itemByOperation, integrationID);
                                Integration.UpdateItemFromApp(matchEntityExistent.secBusinessObject.BusinessObjectKey,
                                    matchEntityExistent.secBusinessObject.EntitySetName,
                                    matchEntityExistent.secBusinessObject.secModule.ModuleNamespace, itemByOperation,
                                    new string[] { integrationPropertyName });
                            }
                        }
                        else { 
                            // The record has no id yet: a fresh Guid starts a new integrator, and
                            // an item for the record is always created because nothing could exist
                            // for a new id.
                            integrationID = Guid.NewGuid();
                            syncIntegrator = new secSyncIntegrator();
                            syncIntegrator.GuidSyncIntegrator = integrationID.Value;
                            syncIntegrator.secSyncMatchDef = matchEntityExistent.secSyncMatchDef; 
                            syncIntegrator = secSyncIntegratorsBR.Instance.Create(syncIntegrator, contextRequest);
                            //En este caso necesariamente debera de crearse un nuevo secSyncItem para esta integración,
                            //representando al Item de este mismo modulo
                            secSyncItem currentItem = new secSyncItem();
                            currentItem.secSyncIntegrator = syncIntegrator;
                            currentItem.OrigId = idItemForIntegrate;
                            currentItem.secSyncMatchDefObject = new secSyncMatchDefObject
                            {
                                GuidSyncMatchDefObject = idObjectIntegration
                            };
                            currentItem = secSyncItemsBR.Instance.Create(currentItem, contextRequest);

                            // The new id is written to the record and saved as its only changed
                            // property, provided its business object and module are known.
                            if (matchEntityExistent.secBusinessObject != null &&
                                matchEntityExistent.secBusinessObject.secModule != null)
                            {
                                itemByOperation.GetType().GetProperty(integrationPropertyName).SetValue(itemByOperation, integrationID);
                                Integration.UpdateItemFromApp(matchEntityExistent.secBusinessObject.BusinessObjectKey,
                                    matchEntityExistent.secBusinessObject.EntitySetName,
                                    matchEntityExistent.secBusinessObject.secModule.ModuleNamespace, itemByOperation,
                                    new string[] { integrationPropertyName });
                            }


                        }
                    }
                }
                
                // Linking the current record needs an id from the steps above; without one it
                // stays unlinked.
                if (integrationID != null)
                {
                    // Finds the current entity's match object within the same match definition,
                    // matched by entity key and module key; if none exists the current record is
                    // not stamped.
                    var matchEntityCurrent = secSyncMatchDefObjectsBR.Instance
                        .GetBy(p => p.secSyncMatchDef.GuidSyncMatchDef == matchEntityExistent.secSyncMatchDef.GuidSyncMatchDef
                        && p.secBusinessObject.BusinessObjectKey == entityName
                        && p.secBusinessObject.secModule.ModuleKey == moduleKey,
                            contextRequest)
                        .FirstOrDefault();

                    if (matchEntityCurrent != null)
                    {
                        // syncIntegrator holds what the BR Create or GetBy calls returned; if it
                        // is null here the method throws instead of writing a link with no
                        // integrator.
                        if(syncIntegrator == null)
                        {
                            throw new Exception("No se ha podido crear la entidad de integración de los elementos");
                        }
                        var integrationPropertyName = "IntegrationID";
                        // The property name is resolved again from the created entity's own type,
                        // since the two modules' types can name it differently.
                        var att = MetadataAttributes.GetMyAttribute<EntityInfoAttribute>(createdIntegratedEntity.GetType());
                        if (att != null && !String.IsNullOrEmpty(att.IntegrationProperty))
                        {
                            integrationPropertyName = att.IntegrationProperty;
                        }

                        createdIntegratedEntity.GetType().GetProperty(integrationPropertyName).SetValue(createdIntegratedEntity, integrationID);
                        // Saves only the integration property, using the UpdateAgile signature
                        // without a request.
                        Integration.UpdateItemFromApp(entityName, entitySetName, moduleNamespace, createdIntegratedEntity, new string[] { integrationPropertyName });

                        secSyncItem itemCurrent = new secSyncItem();
                    itemCurrent.secSyncIntegrator = syncIntegrator;
                    // The current record's item uses its own key, read through propertyKeyName,
                    // and the loaded current match object.
                    itemCurrent.OrigId = (Guid)createdIntegratedEntity.GetType().GetProperty(propertyKeyName).GetValue(createdIntegratedEntity);
                    itemCurrent.secSyncMatchDefObject = matchEntityCurrent;
                    itemCurrent = secSyncItemsBR.Instance.Create(itemCurrent, contextRequest);
                    }
                }
            }

        }

        /// <summary>
        /// Copies mapped property values from the source record (idItem, described by match object
        /// idObjectIntegration) into entity, the current module's instance, and returns the same
        /// object.
        /// </summary>
        public static object FillIntegratedProperties(string entityName, string moduleKey, object entity, Guid idItem, Guid idObjectIntegration, 
            ContextRequest contextRequest)
        {
            var LstMatchDefObjectOtherItem = secSyncMatchDefObjectsBR.Instance
                .GetBy(p => p.GuidSyncMatchDefObject == idObjectIntegration, contextRequest,
                    i => i.secSyncMatchProperties.First().secBizObjProperty.secBusinessObject.secModule,
                    i => i.secSyncMatchDef.secSyncMatchDefObjects,
                    i => i.secSyncMatchProperties.First().secSyncMatchDefProp,
                    i => i.secBusinessObject);
            var matchEntityExistent = LstMatchDefObjectOtherItem.FirstOrDefault();

            // The current entity's match object in the same definition supplies the target side of
            // each property mapping.
            var matchEntityCurrent = secSyncMatchDefObjectsBR.Instance
                .GetBy(p => p.secBusinessObject.BusinessObjectKey == entityName
                         && p.secBusinessObject.secModule.ModuleKey == moduleKey
                         && p.secSyncMatchDef.GuidSyncMatchDef == matchEntityExistent.secSyncMatchDef.GuidSyncMatchDef,
                    contextRequest,
                    i => i.secSyncMatchProperties.First().secSyncMatchDefProp,
                    i => i.secSyncMatchProperties.First().secBizObjProperty,
                    i => i.secSyncMatchDef.secSyncMatchDefObjects)
                .FirstOrDefault();

            if (matchEntityExistent != null)
            {
                var typeBO = AppDomain.CurrentDomain.GetAssemblies().FirstOrDefault(p => p.FullName.Contains(matchEntityExistent.secBusinessObject.secModule.ModuleNamespace + ".BusinessObjects"));

                Assembly assemblyBR = null;
                // Same core-dll rule for the Security namespace as in the other BR helpers,
                // applied to the source record's module.
                if (matchEntityExistent.secBusinessObject.secModule.ModuleNamespace == "SOLLAVO.Core.Security")
                {
                    assemblyBR = AppDomain.CurrentDomain.GetAssemblies().FirstOrDefault(p => p.ManifestModule.Name.Contains("SOLLAVO.Core.dll"));  
                }
                else { 
                    assemblyBR = AppDomain.CurrentDomain.GetAssemblies().FirstOrDefault(p => p.FullName.Contains(matchEntityExistent.secBusinessObject.secModule.ModuleNamespace + ".BR"));
                }
                var typeBr = assemblyBR.GetType((matchEntityExistent.secBusinessObject.secModule.ModuleNamespace + ".BR." + matchEntityExistent.secBusinessObject.EntitySetName + "BR"));
                var brInstance = Activator.CreateInstance(typeBr, true);
                // Unlike GetItemFromApp, this passes empty strings rather than null for usemode
                // and includes.
                var entityById = typeBr.InvokeMember("GetByKey",
           BindingFlags.Instance | BindingFlags.Public | BindingFlags.InvokeMethod,
           null, brInstance,
           new object[] { idItem, "", contextRequest, "" });

                // If the source record or the current match object is missing, entity comes back
                // unchanged.
                if (entityById != null && matchEntityCurrent != null)
                {

                // Properties are paired through their shared match definition property. Example:
                // current "ClientName" and source "Name" both map to definition property P, so the
                // source Name value is copied to ClientName.
                foreach (var itemProperty in matchEntityCurrent.secSyncMatchProperties)
                {
                    if (itemProperty.secSyncMatchDefProp != null)
                    {
                        var guidMatchDefProp = itemProperty.secSyncMatchDefProp.GuidSyncMacthDefProp;
                        if (matchEntityExistent.secSyncMatchProperties.Count(p => p.secSyncMatchDefProp.GuidSyncMacthDefProp == guidMatchDefProp
                            && p.secBizObjProperty != null) > 0)
                        {
                            var propertyFinded = matchEntityExistent.secSyncMatchProperties.FirstOrDefault(p => p.secSyncMatchDefProp.GuidSyncMacthDefProp == guidMatchDefProp);

                            var value = entityById.GetType().GetProperty(propertyFinded.secBizObjProperty.Name).GetValue(entityById);
                            // Null source values are skipped, so the target keeps whatever the
                            // blank instance held.
                            if (value != null)
                            {
                                // SetValue does no conversion, so paired properties need
                                // assignable types.
                                entity.GetType().GetProperty(itemProperty.secBizObjProperty.Name).SetValue(entity, value);
                            }
                        }
                    }
                }
                }

            }
            return entity;
        }


        public static void  UpdateIntegratedEntityAsync(string entityName, string moduleKey, object entity, Guid id, ContextRequest contextRequest, params string[] specificProperties)
        {
            // The task is started and not returned or awaited, so the caller cannot tell when it
            // ends or whether it failed, and entity and contextRequest are used from another
            // thread.
            var integrateTask = Task.Run(() =>
            {
                UpdateIntegratedEntity(entityName, moduleKey, entity, id, contextRequest, specificProperties);
            });
        }

        public static void UpdateIntegratedEntity(string entityName, string moduleKey, object entity, Guid id, ContextRequest contextRequest, params string[] specificProperties)
        {
        }


        /// <summary>
        /// Registers a secBizObjProperty row for each simple-typed property of typeObject that the
        /// business object does not list yet.
        /// </summary>
        private static void CreateAndSaveProperties(secBusinessObject businessObject, Type typeObject,  
            ContextRequest contextRequest, params string[] specificProperties)
        {
            Guid guidBO = businessObject.GuidBusinessObject;
            List<string> objList = new List<string>(); 
            // The Or chain starts from false so each candidate name widens it; with no candidates
            // the match stays false and the count below is zero.
            Expression<Func<secBizObjProperty, bool>> predicate =PredicateBuilder.False<secBizObjProperty>();
            int countToFind = 0;
            // Only properties of the listed primitive, decimal, date and Guid types are
            // candidates.
            foreach (string propertyInfo in SOLLAVO.Core.Utilities.Reflection.GetSpecificPropertyTypes(typeObject,
                "System.String", "System.Int", "System.Int32", "System.Int64", "System.Int16", "System.Decimal",
                "System.DateTime", "System.Float", "System.Guid"))
            {

                // With specificProperties given, only those names match, case-insensitively;
                // otherwise every candidate except the infrastructure names below is taken.
                if (specificProperties.Length > 0)
                {
                    if (specificProperties.Count(p => p.ToLower().Equals(propertyInfo.ToLower())) > 0)
                    {
                        countToFind++;
                        // propertyInfo is the foreach variable, which C# captures fresh for each
                        // iteration, so each Or clause keeps its own name.
                        predicate = predicate.Or(p => p.Name == propertyInfo);
                        objList.Add(propertyInfo);
                    }
                }
                else
                {
                    if (propertyInfo != "Key" && propertyInfo != "SafeKey" && propertyInfo != "Id" &&
                        propertyInfo != "EntityName" && propertyInfo != "PropertyNames" && propertyInfo != "ChangeTracker")
                    {
                        countToFind++;
                        predicate = predicate.Or(p => p.Name == propertyInfo);
                        objList.Add(propertyInfo);
                    }

                }

            }

            // Counts how many candidates are already stored for this business object, in one
            // query.
            Expression<Func<secBizObjProperty, bool>> currentPredicate = PredicateBuilder.True<secBizObjProperty>();
            currentPredicate = currentPredicate.And(p => p.GuidBusinessObject == guidBO);
            currentPredicate = currentPredicate.And(predicate);
            int countCurrent = secBizObjPropertiesBR.Instance.GetCount(currentPredicate, contextRequest);

            // Only when some are missing does it check each name one by one. Example: 5 candidates
            // with 3 stored: all 5 are looked up and 2 are created.
            if (countToFind > countCurrent)
            {
                foreach (string property in objList)
                {
                    var propitem = secBizObjPropertiesBR.Instance.GetBy(p => p.Name == property && p.GuidBusinessObject == guidBO, contextRequest).FirstOrDefault();
                    if (propitem == null)
                    {
                        propitem = new secBizObjProperty();
                        propitem.Name = property;
                        propitem.secBusinessObject = businessObject;
                        propitem = secBizObjPropertiesBR.Instance.Create(propitem, contextRequest);
                    }

                }
            }


        }

        /// <summary>
        /// Marks the business object as syncable and registers its properties; does nothing when no
        /// business object matches the key and module.
        /// </summary>
        public static void SetAllowPublicIntegration(string businessObjectName, Type typeObject, string moduleName, ContextRequest contextRequest, params string[] specificProperties)
        {

            secBusinessObject businessObject = 
                secBusinessObjectsBR.Instance.GetBy(p => p.BusinessObjectKey == businessObjectName 
                    && p.secModule.ModuleKey == moduleName,  contextRequest ).FirstOrDefault();

            if (businessObject != null)
            {
                businessObject.Syncable = true; 
                secBusinessObjectsBR.Instance.Update(businessObject, contextRequest);

                CreateAndSaveProperties(businessObject, typeObject, contextRequest, specificProperties);
            }
        }

        /// <summary>
        /// For each integrator id in othersIntegrationID, reports whether the current entity has a
        /// sync item under it, as Name = integrator Guid text and Value = true.
        /// </summary>
        public static IntegrationInfo GetIntegratedInfoWithCurrentList(List<Guid> othersIntegrationID, string currentEntity, string currentModule,
            string entityName, string module)
        {
            IntegrationInfo returnValue = new IntegrationInfo();
            // Both lookups run without a ContextRequest and take the first match object found.
            secSyncMatchDefObject matchBOCurrent = secSyncMatchDefObjectsBR.Instance.GetBy(p => p.secBusinessObject.BusinessObjectKey == currentEntity
                    && p.secBusinessObject.secModule.ModuleKey == currentModule).FirstOrDefault();

            secSyncMatchDefObject matchBOOther = secSyncMatchDefObjectsBR.Instance.GetBy(p => p.secBusinessObject.BusinessObjectKey == entityName
                    && p.secBusinessObject.secModule.ModuleKey == module).FirstOrDefault();

            if(matchBOCurrent != null)
            {
                var matchDef = matchBOCurrent.secSyncMatchDef;
                var countByBO = secSyncItemsBR.Instance.GetCount(p => p.secSyncMatchDefObject.secBusinessObject.BusinessObjectKey == entityName
                    && p.secSyncMatchDefObject.secBusinessObject.secModule.ModuleKey == module
                    && p.secSyncMatchDefObject.secSyncMatchDef.GuidSyncMatchDef == matchDef.GuidSyncMatchDef);
                if (othersIntegrationID != null)
                {
                    // An empty list would leave the Or chain at false, which the Count check below
                    // avoids querying with.
                    Expression<Func<secSyncItem, bool>> itemsExpression = PredicateBuilder.False<secSyncItem>();
                    foreach (var item in othersIntegrationID)
                    {
                        itemsExpression = itemsExpression.Or(p => p.secSyncIntegrator.GuidSyncIntegrator == item);
                    }
                    if (othersIntegrationID.Count > 0)
                    {
                        Expression<Func<secSyncItem, bool>> syncsExist = PredicateBuilder.True<secSyncItem>();
                        // Restricts the items to the current entity's match object, so only
                        // integrators it takes part in are reported.
                        syncsExist = syncsExist.And(p => p.secSyncMatchDefObject.GuidSyncMatchDefObject == matchBOCurrent.GuidSyncMatchDefObject);
                        syncsExist = syncsExist.And(itemsExpression);
                        var items = secSyncItemsBR.Instance.GetBy(syncsExist);
                        foreach (secSyncItem item in items)
                        {
                            if (item.GuidSyncIntegrator != null)
                            {
                                // One entry is added per matching item, so an integrator holding
                                // several items for this match object appears more than once.
                                returnValue.Items.Add(new NameValue { Name = item.GuidSyncIntegrator.ToString(), Value = true});
                            }
                        }
                    }
                } 
            }
            return returnValue;
        }

        /// <summary>
        /// Describes the match definition of currentEntity in currentModule: its type, UseSameId,
        /// the one-direction object and an IntegratedItems entry for each of its match objects
        /// whose module the user's company has.
        /// </summary>
        public static IntegrationInfo GetIntegratedInfo(string currentEntity, string currentModule, ContextRequest contextRequest)
        {
            IntegrationInfo returnValue = new IntegrationInfo();
            // contextRequest must not be null, since its Company picks the module list.
            List<secModule> lstModules = secModulesBR.Instance.GetModulesOfCompanyUser(contextRequest.Company, contextRequest);

            var matchBOCurrent = secSyncMatchDefObjectsBR.Instance.GetBy(p => p.secBusinessObject.BusinessObjectKey == currentEntity
                    && p.secBusinessObject.secModule.ModuleKey == currentModule).FirstOrDefault();
            secSyncMatchDef matchDef = null;
            if(matchBOCurrent != null)
            {
                matchDef = matchBOCurrent.secSyncMatchDef;
            }
            List<secSyncMatchDefObject> matchlst = new List<secSyncMatchDefObject>();
            List<secSyncMatchDefObject> matchlstFinal = new List<secSyncMatchDefObject>();
            if (matchDef != null)
            {
                // Global-data types also admit the security module, so its objects pass the module
                // filter below even though a company user's list may not hold it.
                if (matchDef.TypeSync == "globaldata-companyuser" || matchDef.TypeSync == "globaldata-company")
                {
                    var secBO = secModulesBR.Instance.GetBy(p => p.ModuleKey == "SOLLAVOCoreSecurity").FirstOrDefault();
                    if (secBO != null)
                    {
                        lstModules.Add(secBO);
                    }
                }
                returnValue.UseSameId = matchDef.UseSameId;
                returnValue.IntegrationType = matchDef.TypeSync;
                returnValue.UniqueDirectionObject = matchDef.UniqueDirectionObject;


                // Loads every match object of the definition with its business object's module,
                // needed for the filter and the fields copied below.
                matchlst = secSyncMatchDefObjectsBR.Instance.GetBy(p => p.secSyncMatchDef.GuidSyncMatchDef == matchDef.GuidSyncMatchDef,
    (i) => i.secBusinessObject.secModule
    );
            }

            foreach (var integrationDefObj in matchlst)
            {
                // The current entity's own match object also stays in the list when its module is
                // available, which is why callers filter it out by key.
                if (integrationDefObj.secBusinessObject != null && integrationDefObj.secBusinessObject.secModule != null &&
                    lstModules.Exists(p => p.ModuleKey == integrationDefObj.secBusinessObject.secModule.ModuleKey)) {
                    matchlstFinal.Add(integrationDefObj);
                }
                
            }

            foreach(var syncItem in matchlstFinal)
            {
                var item = new IntegrationItemInfo();
                item.GuidSyncMatchDefObject = syncItem.GuidSyncMatchDefObject;
                item.EntityKey = syncItem.secBusinessObject.BusinessObjectKey;
                item.EntityName = syncItem.secBusinessObject.Name;
                item.ModuleKey = syncItem.secBusinessObject.secModule.ModuleKey;
                item.EntitySetName = syncItem.secBusinessObject.EntitySetName;
                item.ModuleNamespace = syncItem.secBusinessObject.secModule.ModuleNamespace;
                item.ModuleName = syncItem.secBusinessObject.secModule.Name;
                // The icon path is "<app root>" + module key + "/Content/img/logo-24.png".
                item.ModuleIconUrl = Urls.GetUrlForAction("~/") + item.ModuleKey + "/Content/img/logo-24.png";
                returnValue.IntegratedItems.Add(item);
            }
            return returnValue;
        }



        /// <summary>
        /// Builds a new IntegrationListInfo and returns it as constructed; the match object looked
        /// up for entity and module is not used in the result.
        /// </summary>
        public static IntegrationListInfo GetIntegratedInfoList(string entity, 
            string module, ContextRequest contextRequest)
        {
            IntegrationListInfo returnValue = new IntegrationListInfo();
            var lstModules = secModulesBR.Instance.GetModulesOfCompanyUser(contextRequest.Company, contextRequest);

            var currentInstance = secSyncMatchDefObjectsBR.Instance.GetBy(p => p.secBusinessObject.BusinessObjectKey == entity
                        && p.secBusinessObject.secModule.ModuleKey == module,
                        contextRequest)
                .FirstOrDefault();

            return returnValue;

        } 
    }
}
