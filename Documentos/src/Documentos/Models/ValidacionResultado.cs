/*
 * Pairs an error flag with its message; when unset, they are false and null.
 */
namespace Documentos.Models
{
    public class ValidacionResultado
    {
        public bool HayError { get; set; }
        public string MensajeError { get; set; }
    }
}
