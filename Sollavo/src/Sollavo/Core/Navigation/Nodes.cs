using SOLLAVO.Core.Menu;
using SOLLAVO.Core.My;
using SOLLAVO.Core.Security.BR;
using SOLLAVO.Core.Security.BusinessObjects;

namespace SOLLAVO.Core.Navigation
{
    /// <summary>
    /// Clase para generar nodos en el menu.
    /// </summary>
    public class Nodes
    {

        /// <summary>
        /// Añade un nodo al menú si no existe.
        /// </summary>
        /// <param name="appNameKey"></param>
        /// <param name="overrideApp"></param>
        /// <param name="entityKey"></param>
        /// <param name="actionName"></param>
        /// <param name="usemode"></param>
        /// <param name="menuParent"></param>
        /// <returns></returns>
        public static secMenuForm AddMenuIfNotExist(string appNameKey, string entityKey, string actionName, string usemode, string overrideApp, secMenuForm menuParent)
        {
            // Callers get null for every input. Note that overrideApp is the fifth positional
            // parameter, after usemode, so any call that passes arguments by position must follow
            // that order.
            return null;
        }

    }
}
