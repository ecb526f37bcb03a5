using SOLLAVO.Core.My;
using SOLLAVO.Core.Security.BusinessObjects;
using System;

namespace SOLLAVO.Core.MVCP
{
    /// <summary>
    /// Parámetros del evento ModuleInitializer
    /// </summary>
    public class ModuleInitializerEventArgs : EventArgs
    {
        /// <summary>
        /// Módulo que se está inicializando.
        /// </summary>
        public secModule Module { get; set; }

        /// <summary>
        /// Rol con el que inicializaron todos los roles de un módulo.
        /// </summary>
        public secRole SuperAdminRole { get; set; }
    }
}
