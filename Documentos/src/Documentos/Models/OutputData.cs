/*
 * Carries the reply: an error flag with its message, two integer counts and an event result
 * string, all freely settable.
 */
namespace Documentos.Models
{
    /// <summary>
    /// Respuesta JSON de LegalDocuments2.
    /// </summary>
    public class OutputData
    {
        public bool Errores { get; set; }
        public string MensajeError { get; set; }
        public int Documentos { get; set; }
        public int Requeridos { get; set; }
        public string EventResult { get; set; }
    }
}
