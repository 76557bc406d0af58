using System.Collections.Generic;

namespace Documentos.Models
{
    /// <summary>
    /// Respuesta del servicio de documentos: los documentos que la identidad aún debe firmar, o el
    /// error del servicio.
    /// </summary>
    public class UpToDateChecker
    {
        public bool Error { get; set; }
        public ProblemDetails Errors { get; set; }
        public List<PendingDocument> Documents { get; set; }
    }

    public class ProblemDetails
    {
        public string Title { get; set; }
    }

    public class PendingDocument
    {
        public bool Required { get; set; }
    }
}
