using SOLLAVO.Core.My;
using SOLLAVO.Core.Security.BR;
using SOLLAVO.Core.Security.BusinessObjects;
using System;

namespace SOLLAVO.Core.Menu
{
    /// <summary>
    /// Plain data for one menu card: Controller, Area and Action name the route to run, Key
    /// identifies the card, and id places the node in the menu.
    /// </summary>
    public class DynamicNode
    {
        /// <summary>
        /// Título da ser mostrado en el menu para la tarjeta.
        /// </summary>
        public string Title { get; set; }
        /// <summary>
        /// Nombre del controlador a ejecutar.
        /// </summary>
        public string Controller { get; set; }
        /// <summary>
        /// Area del menu.
        /// </summary>
        public string Area { get; set; }
        /// <summary>
        /// Action del controlador a ser llamado.
        /// </summary>
        public string Action { get; set; }
        /// <summary>
        /// Clave de la tarjeta en el menu.
        /// </summary>
        public string Key { get; set; }
        /// <summary>
        /// Id del nodo para organizar en el menu.
        /// </summary>
        public string id { get; set; }
    }
}
