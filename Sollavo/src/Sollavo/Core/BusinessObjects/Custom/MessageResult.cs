using SOLLAVO.Core.BusinessObjects.Resources;
using System;
using System.Collections.Generic;

namespace SOLLAVO.Core.BusinessObjects.Custom
{
    /// <summary>
    /// Respuesta de una operacion
    /// </summary>
    public class MessageResult
    {
        private String _Title;
        public String Area { get; set; }
        public String Action { get; set; }
        public String Controller { get; set; }
        /// <summary>
        /// Key del objeto dentro del sistema
        /// </summary>
		public string ObjectKey { get; set; }
		public string Id { get; set; }
        /// <summary>
        /// Tipo del mensaje (ok, advertencia, error)
        /// </summary>
        public MessageResultTypes MessageResultType { get; set; }
        /// <summary>
        /// Titulo del mensaje
        /// </summary>
        public String Title
        {
            get
            {
                // A null or empty title is replaced by a localized default for Ok or Error. Other
                // result types get an empty string.
                if (String.IsNullOrEmpty(_Title))
                {
                    String title = "";
                    switch (MessageResultType)
                    {
                        case MessageResultTypes.Ok:
                            title = GlobalMessages.OkTitle;
                            break;
                        case MessageResultTypes.Error:
                            title = GlobalMessages.ErrorTitle;
                            break;
                    }
                    // The resolved default is stored, so a later change to MessageResultType does
                    // not update the title. Assign an empty string to force a new lookup.
                    _Title = title;
                }
                return _Title;
            }
            set { _Title = value; }
        }
        /// <summary>
        /// Descripcion corta
        /// </summary>
        public String Message { get; set; }
        /// <summary>
        /// Descripcion amplia, denerador para un purgado logico, e inclusive basado en el tipo puede leer este objeto de forma personalizada
        /// </summary>
        public String ExtraInfo { get; set; }
        /// <summary>
        /// Objeto a ser regresado
        /// </summary>
        public Object Object { get; set; }
        /// <summary>
        /// Objetos a ser regresados
        /// </summary>
        public List<Object> Objects { get; set; }
        private List<ActionButton> _ActionButtons;
        /// <summary>
        /// Never returns null, because reading the property creates an empty list. Callers can Add
        /// without checking. Setting it to null just brings back a new empty list on the next read.
        /// </summary>
        public List<ActionButton> ActionButtons
        {
            get
            {
                if (_ActionButtons == null)
                {
                    _ActionButtons = new List<ActionButton>();
                }
                return _ActionButtons;
            }
            set
            {
                _ActionButtons = value;
            }
        }
    }

    /// <summary>
    /// Respuesta de una operacion tipada
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public class MessageResult<T> : MessageResult where T : class
    {
        /// <summary>
        /// Objeto de retorno
        /// </summary>
        public T Object { get; set; }
        /// <summary>
        /// Lista de objetos de retorno
        /// </summary>
        public List<T> Objects { get; set; }
    }
}
