/*
 * Carries the request as thirteen string properties with public getters and setters, so a JSON
 * serializer can fill them by name; nothing here validates them, and any field the request leaves
 * out stays null.
 */
namespace Documentos.Models
{
    /// <summary>
    /// Solicitud JSON que recibe LegalDocuments2.
    /// </summary>
    public class InputData
    {
        public string Authorization { get; set; }
        public string IdentityId { get; set; }
        public string DocumentTypeOwner { get; set; }
        public string ServiceId { get; set; }
        public string LicenseId { get; set; }
        public string Rfc { get; set; }
        public string RoleId { get; set; }
        public string TransportKey { get; set; }
        public string Flow { get; set; }
        public string Path { get; set; }
        public string UrlBase { get; set; }
        public string UrlCryptoService { get; set; }
        public string UrlDocuments { get; set; }
    }
}
