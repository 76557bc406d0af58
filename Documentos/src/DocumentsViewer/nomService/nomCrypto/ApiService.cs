/*
 * Builds a GET request to the service's documents/uptodate path, with the identity and the
 * document type owner as escaped query values and the caller's Authorization header, and turns the
 * answer into an UpToDateChecker. A successful answer's body is deserialized as is. Any other
 * answer becomes an error whose title comes from the body's problem details, or from the HTTP
 * reason phrase when there are none.
 */
using Documentos.Models;
using Newtonsoft.Json;
using System;
using System.Net.Http;
using System.Threading.Tasks;

namespace DocumentsViewer.nomService.nomCrypto
{
    /// <summary>
    /// Cliente del servicio de documentos.
    /// </summary>
    public class ApiService
    {
        /// <summary>
        /// Pregunta al servicio en UrlBase qué documentos le faltan por firmar a la identidad. Una
        /// respuesta sin éxito marca Error y toma el título de sus problem details.
        /// </summary>
        public async Task<UpToDateChecker> IsUpToDate(InputData data)
        {
            string url = data.UrlBase.TrimEnd('/') + "/documents/uptodate?identityId=" + Uri.EscapeDataString(data.IdentityId)
                + "&documentTypeOwner=" + Uri.EscapeDataString(data.DocumentTypeOwner);
            using (var client = new HttpClient())
            using (var request = new HttpRequestMessage(HttpMethod.Get, url))
            {
                // The value is added as given, without the format check that Headers.Add applies.
                request.Headers.TryAddWithoutValidation("Authorization", data.Authorization);
                using (HttpResponseMessage response = await client.SendAsync(request).ConfigureAwait(false))
                {
                    // The body is read before the status check so that both outcomes can use it.
                    string body = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
                    if (!response.IsSuccessStatusCode)
                    {
                        ProblemDetails problem = null;
                        // A body that is not JSON, such as an HTML error page, throws
                        // JsonException and leaves problem null. An empty body also gives null, so
                        // the reason phrase is used.
                        try
                        {
                            problem = JsonConvert.DeserializeObject<ProblemDetails>(body);
                        }
                        catch (JsonException)
                        {
                        }
                        return new UpToDateChecker
                        {
                            Error = true,
                            Errors = new ProblemDetails { Title = problem?.Title ?? response.ReasonPhrase }
                        };
                    }
                    // Error stays false unless the body itself sets it, and Documents is null if
                    // the body has no such field.
                    return JsonConvert.DeserializeObject<UpToDateChecker>(body);
                }
            }
        }
    }
}
