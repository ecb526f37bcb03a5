/*
 * Resolves user-interface texts for the module and entity pair set at construction. GetTextFrom
 * reads .NET resources named in an attribute dictionary. SetInitialText seeds or updates global,
 * company-less property descriptions through the security business rules, and the params overload
 * of GetText calls it for each culture when the lookup by key comes back empty. GetItem serves
 * company-specific texts from a per-module, per-company cache that is filled from the same
 * descriptions on first use. GetItems lists entity-level texts for one culture.
 */
using SOLLAVO.Core.Common.Entities;
using System;
using System.Reflection;
using System.Linq.Expressions;
using System.Linq;
using SOLLAVO.Core.My;
using SOLLAVO.Core.Security.BusinessObjects;
using SOLLAVO.Core.Cache;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Threading;
using System.Collections;
using System.Resources;
using System.Linq.Dynamic.Core;
namespace SOLLAVO.Core.Globalization
{
    public class TextUI
    {
        /// <summary>
        /// Obtiene una palabra de resource
        /// </summary>
        /// <param name="resourceKey">Resource</param>
        /// <param name="propertyName">Nombre de la propiedad o label</param>
        /// <returns></returns>
        public static UITexts GetUIText(string resourceKey, string propertyName)
        {
            return null;
        }

        /// <summary>
        /// Looks up the text for property from the attribute keys "_resourceKey|" + property and
        /// "_resourceType|" + property; both must be present, or the result is the empty string.
        /// The type value is a resource base name such as "My.Lib.Texts". It is searched for in
        /// loaded assemblies whose module name, minus ".dll", is a prefix of it, such as "My.Lib".
        /// </summary>
        public string GetTextFrom(IDictionary<string, object> attributes, string property)
        {
            string textResult = "";
            if (attributes.ContainsKey("_resourceKey|" + property) && attributes.ContainsKey("_resourceType|" + property))
            {
                KeyValuePair<string, object> resourceType = attributes.Where(p => p.Key == "_resourceType|" + property).FirstOrDefault();
                KeyValuePair<string, object> resourceKey = attributes.Where(p => p.Key == "_resourceKey|" + property).FirstOrDefault();
                if (!string.IsNullOrEmpty(resourceType.Key))
                {
                    Type type = null;
                    // The first assembly that defines the named type ends the search. If none
                    // defines it, the empty string is returned.
                    foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies().Where(p => resourceType.Value.ToString().StartsWith(p.ManifestModule.Name.Replace(".dll",""))))
                    {
                        type = assembly.GetType(resourceType.Value.ToString());
                        if (type != null)
                            break;
                    }
                    if (type != null)
                    {
                        if (!string.IsNullOrEmpty(attributes.Where(p => p.Key == "_resourceKey|" + property).FirstOrDefault().Key))
                        {
                            // The base name and the found type's assembly are given to a
                            // ResourceManager, which is read in the current thread's UI culture. A
                            // missing key yields null rather than the empty string.
                            textResult = new System.Resources.ResourceManager(resourceType.Value.ToString(), type.Assembly).GetString(resourceKey.Value.ToString(), System.Threading.Thread.CurrentThread.CurrentUICulture);
                        }
                    }
                }
            }
            return textResult;
        }
        public string ModuleKey { get; set; }
        public string EntityKey { get; set; }
        public ContextRequest ContextRequest { get; set; }
        /// <summary>
        /// With this constructor ContextRequest stays null, and it is passed as null to the
        /// business rule calls.
        /// </summary>
        public TextUI(string moduleKey, string entityKey) {
            ModuleKey = moduleKey;
            EntityKey = entityKey;
        }
        public TextUI(string moduleKey, string entityKey, ContextRequest contextRequest) {
            ModuleKey = moduleKey;
            EntityKey = entityKey;
            ContextRequest = contextRequest;
        }
        public TextUI() { }
        /// <summary>
        /// Makes sure a global description with no company exists for textKey in the given culture
        /// under this entity. It creates the description when missing, updates ShortDescription
        /// when the stored text differs, and leaves it alone when the texts are equal.
        /// </summary>
        public void SetInitialText(string textKey, string culture, string text)
        {
            bool created = false;
            var t = SOLLAVO.Core.Security.BR.secBizPropertyDescriptionsBR.Instance.GetBy(p => p.UICulture == culture && p.ResourceKey == textKey && p.secBusinessObject.BusinessObjectKey == EntityKey && p.secCompany == null, ContextRequest).FirstOrDefault();
            if (t == null)
            {
                t = new secBizPropertyDescription();
                t.ResourceKey = textKey;
                // For the security module, the business object may belong to that module or to
                // "VelvoBexFrameworkSecurity"; other modules match only their own key. If no
                // business object matches, secBusinessObject is set to null before Create.
                if (ModuleKey == "SOLLAVOCoreSecurity")//this is a bussines rule
                {
                    t.secBusinessObject = SOLLAVO.Core.Security.BR.secBusinessObjectsBR.Instance.GetBy(p => p.BusinessObjectKey == EntityKey && (p.secModule.ModuleKey == ModuleKey || p.secModule.ModuleKey == "VelvoBexFrameworkSecurity"), ContextRequest).FirstOrDefault();
                }
                else
                    t.secBusinessObject = SOLLAVO.Core.Security.BR.secBusinessObjectsBR.Instance.GetBy(p => p.BusinessObjectKey == EntityKey && p.secModule.ModuleKey == ModuleKey, ContextRequest).FirstOrDefault();
                t.UICulture = culture;
                t.ShortDescription = text;
                t = SOLLAVO.Core.Security.BR.secBizPropertyDescriptionsBR.Instance.Create(t, ContextRequest); ;
                created = true;
            }
            else if (t.ShortDescription != text)//the text could be updated in code developing
            {
                // Keeps the stored text in step with the text passed in, so a changed default in
                // code updates the stored row on the next call.
                t.ShortDescription = text;
                t = SOLLAVO.Core.Security.BR.secBizPropertyDescriptionsBR.Instance.Update(t, ContextRequest); ;
                created = true;
            }
        }
        public List<UITexts> ObjectTexts { get; set; }
        /// <summary>
        /// Obtiene el texto dada la clave, si no existe, y especifica la traducción la agrega con el texto predeterminado.
        /// </summary>
        /// <param name="textKey">Identificador</param>
        /// <param name="nameValues">cultura y texto de la cultura</param>
        /// <returns></returns>
        public string GetText(string textKey, params NameValue<string>[] nameValues) {
            // A non-empty text is returned as is. Only when the text is null or empty is each
            // culture and text pair seeded, for example ("es", "Cliente") and ("en", "Customer"),
            // and the key looked up again.
            string result = GetText(textKey);
            if (string.IsNullOrEmpty(result)) {
                for (int i = 0; i < nameValues.Length; i++) {
                    SetInitialText(textKey, nameValues[i].Name, nameValues[i].Value);
                }
            }
            else
                return result;
            result = GetText(textKey);
            return result;
        }
        /// <summary>
        /// Obtiene el texto dada la clave.
        /// </summary>
        /// <param name="textKey"></param>
        /// <returns></returns>
        public string GetText(string textKey) {
            string type = ModuleKey + "." + EntityKey;
            return null;
        }

        /// <summary>
        /// Obtiene un objeto (texto tooltip, palabra UI)
        /// </summary>
        /// <param name="propertyName">Nombre de propiedad que muestra el texto</param>
        /// <param name="usemode">Uso de item (columna de grid,campo detail,form,campo modal,nuevo campo modal,columnar)</param>
        /// <param name="contextRequest">Contexto</param>
        /// <returns></returns>
        public UITexts GetItem(string propertyName,string usemode, ContextRequest contextRequest)
        {
            // Returns the company-specific text for propertyName under EntityKey plus "_" +
            // usemode, or just EntityKey when usemode is empty. For example, entity "Customer"
            // with usemode "grid" gives "Customer_grid". The result is null when the request has
            // no company, nothing is cached, or no entry matches.
            UITexts textItem = null;
            string usemodeClean = "";
            string boKeyClean = "";
            if (!string.IsNullOrEmpty(usemode))
                usemodeClean = "_" + usemode;
            //Datos para la traduccion(hay dos tipos , los de security y los normales)
            List<UITexts> categories = null;
            if (contextRequest.Company != null)
            {
                //Buscar key de textos en Cache
                if (!Caching.ExistInCompany("custom-ui-text-checked", ModuleKey, Context.CurrentContext.Company.GuidCompany))
                {
                    // On the first call for a module and company, this loads the current company's
                    // descriptions for the module that have a culture set, together with their
                    // module and property links, and copies them into UITexts.
                    List<secBizPropertyDescription> glbInfoCategories = new List<secBizPropertyDescription>();
                    // The security module also takes texts of business objects in
                    // "VelvoBexFrameworkSecurity".
                    if (ModuleKey == "SOLLAVOCoreSecurity") {
                        glbInfoCategories = SOLLAVO.Core.Security.BR.secBizPropertyDescriptionsBR.Instance.GetBy(p => p.UICulture != null && (p.secBusinessObject.secModule.ModuleKey == ModuleKey || p.secBusinessObject.secModule.ModuleKey == "VelvoBexFrameworkSecurity") && p.secCompany != null && p.secCompany.GuidCompany == Context.CurrentContext.Company.GuidCompany, i => i.secBusinessObject.secModule, i => i.secBizObjProperty);
                    }
                    else
                        glbInfoCategories = SOLLAVO.Core.Security.BR.secBizPropertyDescriptionsBR.Instance.GetBy(p => p.UICulture != null && p.secBusinessObject.secModule.ModuleKey == ModuleKey && p.secCompany != null && p.secCompany.GuidCompany == Context.CurrentContext.Company.GuidCompany, i => i.secBusinessObject.secModule, i => i.secBizObjProperty);
                    List<UITexts> categoriesTmp = new List<UITexts>();
                    foreach (secBizPropertyDescription p in glbInfoCategories)
                    {
                        // Rows with no property link are stored with no property name, so they
                        // match only a lookup made with no property name.
                        string theProperty = null;
                        if (p.secBizObjProperty != null)
                        {
                            theProperty = p.secBizObjProperty.Name;
                        }
                        categoriesTmp.Add(
                        new UITexts()
                        {
                            PlaceHolder = p.PlaceHolder,
                            OwnerCompany = Context.CurrentContext.Company.GuidCompany,
                            PropertyName = theProperty,
                            EntityKey = p.secBusinessObject.BusinessObjectKey,
                            Name = p.Name,
                            ModuleKey = p.secBusinessObject.secModule.ModuleKey,
                            PluralName = p.PluralName
                        });
                    }
                    // The checked flag and the list are cached together, so later calls for the
                    // same module and company skip the query and read the list.
                    Caching.SetToCompany(true, "custom-ui-text-checked", ModuleKey, Context.CurrentContext.Company.GuidCompany);
                    Caching.SetToCompany(categoriesTmp, "custom-ui-text", ModuleKey, Context.CurrentContext.Company.GuidCompany);
                }
                //Buscar key de textos en Cache
                if (Caching.ExistInCompany("custom-ui-text", ModuleKey, Context.CurrentContext.Company.GuidCompany))
                {
                    categories =(List<UITexts>)Caching.GetFromCompany("custom-ui-text", ModuleKey, Context.CurrentContext.Company.GuidCompany);
                }
            }
            string txtKey = ModuleKey + "." + EntityKey + usemodeClean;
            boKeyClean = EntityKey + usemodeClean;
            // Both the entity key and the property name must match exactly, so a null propertyName
            // matches only rows that have no property link.
            if (categories != null)
                if (categories.Where(p => p.EntityKey == boKeyClean && p.PropertyName == propertyName).FirstOrDefault() != null)
                {
                    textItem = categories.Where(p => p.EntityKey == boKeyClean && p.PropertyName == propertyName).FirstOrDefault();
                }
            return textItem;
        }
        /// <summary>
        /// Lists entity-level texts, meaning descriptions with no property link, in culture lang
        /// for this module, with the same widening for the security module. Each is mapped to a
        /// UITexts with its placeholder, names and entity key. A fresh ContextRequest is used, so
        /// the ContextRequest set on this instance does not apply here.
        /// </summary>
        public List<UITexts> GetItems(string lang)
        {
            ContextRequest request = new ContextRequest();
            List<UITexts> uiTextRes = new List<UITexts>();
            List<secBizPropertyDescription> uitTexts = new List<secBizPropertyDescription>();
            if (ModuleKey == "SOLLAVOCoreSecurity") {
                uitTexts = SOLLAVO.Core.Security.BR.secBizPropertyDescriptionsBR.Instance.GetBy(p => (p.secBusinessObject.secModule.ModuleKey == ModuleKey || p.secBusinessObject.secModule.ModuleKey == "VelvoBexFrameworkSecurity") && p.secBizObjProperty == null && p.UICulture == lang, request);
            }
            else
                uitTexts = SOLLAVO.Core.Security.BR.secBizPropertyDescriptionsBR.Instance.GetBy(p => p.secBusinessObject.secModule.ModuleKey == ModuleKey && p.secBizObjProperty == null && p.UICulture == lang, request);
            foreach (secBizPropertyDescription ui in uitTexts) {
                uiTextRes.Add(new UITexts() { PlaceHolder = ui.PlaceHolder, Name = ui.Name, PluralName = ui.PluralName, EntityKey = ui.secBusinessObject.BusinessObjectKey });
            }
            return uiTextRes;
        }
    }
}
