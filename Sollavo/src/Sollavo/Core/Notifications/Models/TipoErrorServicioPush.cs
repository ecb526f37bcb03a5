using System;

namespace SOLLAVO.Core.Notifications.Models
{
    /// <summary>
    /// Bit flags, so several errors can be combined. For example, ConErrores | TokenNoExiste gives
    /// 17. Test for the zero value with equality, because HasFlag(0) is always true.
    /// </summary>
    [Flags]
    public enum TipoErrorServicioPush
    {
        SinError = 0,
        /// <summary>
        /// Indica que al menos una notificación generó una error.
        /// </summary>
        ConErrores = 1,
        URLNoRespondeOSinRed = 2,
        /// <summary>
        /// Error en el permiso del mensaje.
        /// </summary>
        ClaveServidorIncorrecta = 4,
        /// <summary>
        /// GSM no esta autorizado a enviar a este dispositivo cliente de registro.
        /// </summary>
        ClaveHeredaIncorrecta = 8,
        TokenNoExiste = 16,
        /// <summary>
        /// Values 32 through 256 are unused. Any new flag must be a power of two that does not
        /// overlap an existing one.
        /// </summary>
        TopicsMessageRateExceeded = 512,
        TopicsInvalidParameters = 1024,
        /// <summary>
        /// Al enviar un mensaje, no se envían token destino ni un topic.
        /// </summary>
        ValidacionDatos = 2048,
        Desconocido = 4096
    }
}
