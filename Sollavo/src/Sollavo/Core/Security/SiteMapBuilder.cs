/*
 * Registers menu forms and modules so that running the registration again adds no duplicates,
 * working through the shared business-rule instances. AddModuleIfNotExist finds or creates a
 * module by its key, ignoring case. AddFormIfNotExist looks for a form matching key, parent,
 * permission and module. If there is none, it finds or creates the form, then links the permission
 * and parent it can resolve and saves. The shorter overload passes no permission key. GetMenuForm
 * searches an already loaded list by id, and BuildMyMenu has an empty body.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SOLLAVO.Core.Security.BusinessObjects;
using SOLLAVO.Core.Security.BR;
using SOLLAVO.Core.My;
namespace SOLLAVO.Core.Security
{
    public class SiteMapBuilder
    {

        public static void BuildMyMenu()
        {

        }

        /// <summary>
        /// Añade los formularios si no existen
        /// </summary>
        public static void AddFormIfNotExist(string formKey, string url, string title, string permissionKey, string parentKey, Guid guidModule)
        {

            secMenuForm MenuFormExist = null;
            secMenuForm MenuFormParent = null;
            secMenuForm MenuForm = null;

            if (!string.IsNullOrEmpty(parentKey))
            {
                // The parent is matched by its FormKey, so a form with the same key under a
                // different parent counts as absent.
                MenuForm = (from p in secMenuFormsBR.Instance.GetBy(p => p.FormKey == formKey && p.secMenuParent.FormKey == parentKey
                && p.secPermission.PermissionKey == permissionKey && p.secModule.GuidModule == guidModule)
                            select p).FirstOrDefault();
            }
            else
            {
                MenuForm = (from p in secMenuFormsBR.Instance.GetBy(p => p.FormKey == formKey && p.secMenuParent == null
                && p.secPermission.PermissionKey == permissionKey && p.secModule.GuidModule == guidModule)
                            select p).FirstOrDefault();

            }


            // A match here ends the method, so an existing form's title, url, permission and
            // parent are left unchanged.
            if (MenuForm == null)
            {
                secModule secModule = (from p in secModulesBR.Instance.GetBy(p => p.GuidModule == guidModule)
                                       select p).FirstOrDefault();

                // This reapplies the parentKey filter whether or not parentKey is empty.
                MenuFormExist = (from p in secMenuFormsBR.Instance.GetBy(p => p.FormKey == formKey && p.secMenuParent.FormKey == parentKey
                && p.secPermission.PermissionKey == permissionKey && p.secModule.GuidModule == guidModule)
                                 select p).FirstOrDefault();

                if (MenuFormExist == null)
                {
                    MenuFormExist = new secMenuForm();
                    MenuFormExist.FormKey = formKey;
                    MenuFormExist.Title = title;
                    MenuFormExist.Url = url;
                    MenuFormExist.secModule = secModule;
                    // The form is created without permission or parent, and the entity returned by
                    // Create is the one updated below.
                    MenuFormExist = secMenuFormsBR.Instance.Create(MenuFormExist);
                }


                // The permission is linked only when a permission key is given; the parent
                // whenever a parent key is given.
                if (!string.IsNullOrEmpty(permissionKey))
                {
                    // Both sides are lower-cased, so "Admin" matches "admin", unlike the exact key
                    // comparison in the lookups above.
                    secPermission permission = (from p in secPermissionsBR.Instance.GetBy(p => p.PermissionKey.ToLower()
                        == permissionKey.ToLower()) select p).FirstOrDefault();

                    // An unknown permission key leaves the form with no permission and raises no
                    // error.
                    if (permission != null)
                    {
                        MenuFormExist.secPermission = permission;
                    }
                }

                if (!string.IsNullOrEmpty(parentKey))
                {
                    // The parent is searched by key within the same module only, and the first
                    // match is taken.
                    MenuFormParent = (from p in secMenuFormsBR.Instance.GetBy(p => p.FormKey == parentKey && p.secModule.GuidModule == guidModule) select p).FirstOrDefault();
                    if (MenuFormParent != null)
                    {
                        MenuFormExist.secMenuParent = MenuFormParent;
                    }
                }
                // Update runs even when neither link was set, saving the form as it stands.
                MenuFormExist = secMenuFormsBR.Instance.Update(MenuFormExist);

            }
        }

        public static secModule AddModuleIfNotExist(string name, string moduleKey, string moduleNamespace, int? parentIdModule)
        {
            secModule module = null;
            // This uses its own secModulesBR and ContextRequest rather than the shared Instance
            // used for forms.
            secModulesBR br = new secModulesBR();
            ContextRequest ctx= new ContextRequest();

            // The key is compared in lower case, so "Sales" and "sales" are treated as one module;
            // the count and the fetch below are two separate queries.
            if (br.GetCount(p => p.ModuleKey.ToLower() == moduleKey.ToLower(),ctx) == 0)
            {

                module = new secModule();
                // A fresh Guid is made at creation, so the same key gets a different GuidModule in
                // each store where it is first created.
                module.GuidModule = Guid.NewGuid();
                module.ModuleKey = moduleKey;
                module.Name = name;
                module.ModuleNamespace = moduleNamespace;
                module.ModuleParentId = parentIdModule;
                module = br.Create(module);

            }
            else
            {
                // If several modules share the key in any casing, the first returned is used.
                module = (from p in br.GetBy(p => p.ModuleKey.ToLower() == moduleKey.ToLower(),ctx) select p).FirstOrDefault();
            }

            return module;
        }

        /// <summary>
        /// Registers a form with no permission key, so it is created and linked to its parent but
        /// not to a permission.
        /// </summary>
        public static void AddFormIfNotExist(string formKey, string url, string title, string parentKey, Guid idModule)
        {
            AddFormIfNotExist(formKey, url, title, null, parentKey, idModule);
        }

        /// <summary>
        /// Obtiene un formulario
        /// </summary>
        private static vMenuFormPermissionInfo GetMenuForm(Guid idForm, ref List<vMenuFormPermissionInfo> menuForms)
        {
            vMenuFormPermissionInfo form = null;
            // The loop does not stop at a match, so if entries share an idForm the last one is
            // returned.
            foreach (var menuForm in menuForms)
            {
                if (menuForm.IdForm == idForm)
                {
                    form = menuForm;
                }

            }
            if (form != null)
            {
                return form;
            }
            else
            {
                // When no entry has the id, a plain Exception is thrown with the id appended to
                // the message.
                throw new Exception("El menu no se ha encontrado: " + idForm.ToString());
            }
        }
    }
}
