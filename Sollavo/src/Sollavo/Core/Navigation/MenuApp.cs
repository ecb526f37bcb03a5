/*
 * Builds and reads a module's menu of secMenuForm records. AddMenuIfNotExists derives a key from
 * the id, entity name and use mode, ensures a matching secBusinessObject exists, then finds or
 * creates the menu form under that key, so repeated calls with the same arguments reuse the stored
 * rows. GetTreeMenu loads every form of the module once and links children to parents recursively
 * through GetChildren, which also extends child URLs for create and edit actions. The resulting
 * tree is kept in a global cache keyed by the application key. AppNameKey and ContextRequest, set
 * in the constructor, are shared by all the methods.
 */
using SOLLAVO.Core.Cache;
using SOLLAVO.Core.Menu;
using SOLLAVO.Core.My;
using SOLLAVO.Core.Security.BR;
using SOLLAVO.Core.Security.BusinessObjects;
using System;
using System.Collections.Generic;
using System.Linq;

namespace SOLLAVO.Core.Navigation
{
    /// <summary>
    /// Clase para generar nodos en el menu.
    /// </summary>
    public class MenuApp
    {
        private secMenuForm MenuForm;

        /// <summary>
        /// Clave de la aplicación.
        /// </summary>
        public string AppNameKey
        {
            get; set;
        }

        /// <summary>
        /// Contexto de la petición.
        /// </summary>
        public ContextRequest ContextRequest
        {
            get; set;
        }

        /// <summary>
        /// contextRequest may be null; the methods create an empty one on first use.
        /// </summary>
        public MenuApp(string appNameKey, ContextRequest contextRequest)
        {
            AppNameKey = appNameKey;
            ContextRequest = contextRequest;
        }


        /// <summary>
        /// Añade un nodo al menú si no existe.
        /// </summary>
        /// <param name="id"></param>
        /// <param name="entitySetName"></param>
        /// <param name="entityName"></param>
        /// <param name="action"></param>
        /// <param name="usemode"></param>
        /// <param name="defaultTitle"></param>
        /// <param name="parentMenu"></param>
        /// <returns></returns>
        public secMenuForm AddMenuIfNotExists(string id, string entitySetName,string entityName, string action, string usemode, string defaultTitle,secMenuForm parentMenu)
        {
            // The use mode is folded into the entity name first: Order with usemode ro becomes
            // Order_ro, and a null entity name with use mode ro becomes _ro.
            if (!String.IsNullOrEmpty(usemode))
            {
                entityName = entityName + "_" + usemode;
            }

            secMenuForm returnMenu = null;

            if (ContextRequest == null)
            {
                ContextRequest = new ContextRequest();
            }

            // Captured after the use-mode suffix, so the base business object is looked up as
            // Order_ro, not Order.
            var originalEntityName = entityName;
            secMenuFormsBR menuFormsBR = new secMenuFormsBR(true);
            // A given id gains the entity name and then the use mode: id sales, entity Order and
            // usemode ro give sales-Order_ro-ro. An empty but non-null id still receives the
            // suffixes, giving -Order_ro-ro.
            if (id != null)
            {
                if (!String.IsNullOrEmpty(entityName))
                {
                    id = id + "-" + entityName;
                }
            }
            if (id != null)
            {
                if (!String.IsNullOrEmpty(usemode))
                {
                    id = id + "-" + usemode;
                }
            }
            // Only a null id reaches this fallback, which uses the entity name alone, e.g.
            // Order_ro.
            if (String.IsNullOrEmpty(id))
            {
                if (!String.IsNullOrEmpty(entityName))
                {
                    id = entityName;
                }
            }

            // Business objects are read and written under this blank company and user, while the
            // menu forms use ContextRequest.
            ContextRequest defaultContext = new ContextRequest();
            defaultContext.Company = new secCompany();
            defaultContext.User = new secUser();

            secBusinessObjectsBR boBR = new secBusinessObjectsBR(true);

            secBusinessObject bo = boBR.GetBy(p => p.BusinessObjectKey == id, defaultContext).FirstOrDefault();
            // For a missing business object, the entity set and module are copied from the object
            // keyed by the entity name if that exists. Otherwise the object takes entitySetName
            // and the module cached for AppNameKey.
            if (bo == null)
            {


                var boBase = secBusinessObjectsBR.Instance.GetBy(p => p.BusinessObjectKey == originalEntityName,defaultContext).FirstOrDefault();
                if (boBase != null)
                {
                    bo = new secBusinessObject();
                    bo.BusinessObjectKey = id;
                    bo.EntitySetName = boBase.EntitySetName;
                    bo.secModule = boBase.secModule;
                    bo.Usemode = usemode;
                    bo = secBusinessObjectsBR.Instance.Create(bo, defaultContext);
                }
                else
                {
                    bo = new secBusinessObject();
                    bo.BusinessObjectKey = id;
                    bo.EntitySetName = entitySetName;
                    bo.secModule = Caching.SystemObjects.GetModuleByKey(AppNameKey);
                    bo.Usemode = usemode;
                    bo = secBusinessObjectsBR.Instance.Create(bo, defaultContext);
                }
            }
            // entityName is null here only when the caller passed none and no use mode. Such nodes
            // are matched by key and module rather than by business object.
            if (!String.IsNullOrEmpty(id) && entityName==null)
            {
                returnMenu = menuFormsBR.GetBy(p => p.FormKey == id && p.secModule.ModuleKey == AppNameKey, ContextRequest).FirstOrDefault();
                if (returnMenu == null)
                {
                    returnMenu = new secMenuForm();
                    returnMenu.ActionName = action;
                    returnMenu.FormKey = id;
                    returnMenu.Title = defaultTitle;
                    returnMenu.secModule = Caching.SystemObjects.GetModuleByKey(AppNameKey);                    
                    returnMenu.secMenuParent = parentMenu;
                    returnMenu = menuFormsBR.Create(returnMenu, ContextRequest);
                }
            }
            else
            {
                // Entity nodes are matched by form key, business object key and action, so one key
                // can hold a separate node for each action.
                returnMenu = menuFormsBR.GetBy(p => p.FormKey == id && p.secBusinessObject.BusinessObjectKey == id && p.ActionName == action, ContextRequest).FirstOrDefault();
                if (returnMenu == null)
                {
                    returnMenu = new secMenuForm();
                    returnMenu.ActionName = action;
                    returnMenu.FormKey = id;
                    returnMenu.Title = defaultTitle;
                    returnMenu.secBusinessObject = bo;
                    returnMenu.secModule = Caching.SystemObjects.GetModuleByKey(AppNameKey);                    
                    returnMenu.secMenuParent = parentMenu;
                    returnMenu.UseMode = usemode;
                    returnMenu = menuFormsBR.Create(returnMenu, ContextRequest);
                }
            }

            return returnMenu;
        }

        /// <summary>
        /// Returns the first form with that key in any module, or null.
        /// </summary>
        public secMenuForm GetMenuItem(string id)
        {
            if (ContextRequest == null)
            {
                ContextRequest = new ContextRequest();
            }
            secMenuFormsBR menuFormsBR = new secMenuFormsBR(true);
            return menuFormsBR.GetBy(p => p.FormKey == id, ContextRequest).FirstOrDefault();
        }
        private List<secMenuForm> GetChildren(secMenuForm parent, List<secMenuForm> list)
        {
            // Recursion follows ParentGuidForm links, so the forms must form a tree; a cycle would
            // recurse without end.
            List<secMenuForm> listNode = list.Where(p => p.ParentGuidForm == parent.GuidForm).ToList();
            if (listNode != null)
            {
                foreach (secMenuForm child in listNode)
                {
                    // Keys are filled in on the loaded objects so that every node has one; these
                    // random keys differ on each rebuild.
                    if (child.FormKey == null)
                    {
                        child.FormKey = Guid.NewGuid().ToString();
                    }
                    if (child.secBusinessObject != null)
                    {
                        if (child.secModule != null)
                        {
                            string actionSuffix = "";
                            if (!String.IsNullOrEmpty(child.ActionName))
                            {
                                // The match ignores case: create or c adds /CreateGen, update or u
                                // adds /EditGen, and any other action leaves the URL alone.
                                // Example: /Sales/Order with action U and use mode ro becomes
                                // /Sales/Order/EditGen?usemode=ro.
                                switch (child.ActionName.ToLower())
                                {
                                    case "create":
                                    case "c":
                                        actionSuffix = "CreateGen";
                                        break;
                                    case "update":
                                    case "u":
                                        actionSuffix = "EditGen";
                                        break;
                                }
                            }
                            if (!String.IsNullOrEmpty(actionSuffix))
                            {
                                child.Url = child.Url + "/" + actionSuffix;
                            }
                            if (!String.IsNullOrEmpty(child.UseMode))
                            {
                                child.Url = child.Url + "?usemode=" + child.UseMode;
                            }
                        }
                    }

                    // Children are resolved depth first: each node's subtree is filled before the
                    // next sibling is processed.
                    child.secMenuChildren = GetChildren(child, list);
                }
            }
            return listNode;
        }

        /// <summary>
        /// Obtiene el menu actual arbolado.
        /// </summary>
        /// <returns></returns>
        public List<secMenuForm> GetTreeMenu()
        {
            // A cached tree is returned as is, so forms added later do not appear until this cache
            // entry is replaced.
            var listCache = Caching.GetFromGlobal("tree-menu-" + AppNameKey) as List<secMenuForm>;
            List<secMenuForm> root = new List<secMenuForm>();

            if (listCache == null)
            {

                // One query loads every form of the module together with its module and business
                // object, which GetChildren's URL rules need.
                List<secMenuForm> list = secMenuFormsBR.Instance.GetBy(p => p.secModule.ModuleKey == AppNameKey,
                    l => l.secModule,
                    l => l.secBusinessObject);

                root = list.Where(p => p.ParentGuidForm == null).ToList();

                // i counts every root, whether it has a key or not: if only the third root lacks a
                // key, it becomes root-3.
                int i = 1;
                foreach (secMenuForm r in root)
                {
                    if (r.FormKey == null)
                    {
                        r.FormKey = "root-" + i.ToString();
                    }
                    i++;
                    r.secMenuChildren = GetChildren(r, list);
                }

                // Stored under the same key it is read from above, one entry per application key.
                Caching.SetToGlobal(root, "tree-menu-" + AppNameKey);
            }
            else
            {
                root = listCache;
            }
            return root;
        }
    }
}
