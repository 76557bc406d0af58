/*
 * Tests the legal-documents component against a local DocumentsServer whose JSON store holds one
 * token and two identities with their documents. Request builds the full input JSON the component
 * expects, pointing every URL at that server. The tests cover field validation in Validator,
 * counting of pending documents, and ValidateDocumentsToSign, which opens a FrmViewer window with
 * a WebView2 control. FirmaEnVisor runs on a worker thread to post the page's answer, since that
 * call blocks while the window is open.
 */
using Documentos.Logic;
using DocumentsService;
using DocumentsViewer;
using Microsoft.Web.WebView2.WinForms;
using Newtonsoft.Json.Linq;
using nomDocumentos;
using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using Xunit;

namespace Tests
{
    public class DocumentosTests : IDisposable
    {
        private readonly int _port = TestSupport.FreePort();
        private readonly string _path = TestSupport.NewFolder();
        private readonly DocumentsServer _service;
        private readonly ILegalDocuments2 _documents = new LegalDocuments2();

        public DocumentosTests()
        {
            string store = Path.Combine(TestSupport.NewFolder(), "store.json");
            // ana has two unsigned documents, one required and one optional, plus a required one
            // already signed. beto's only document is signed, so he has nothing pending.
            File.WriteAllText(store, @"{ ""tokens"": [ ""tk-1"" ], ""identities"": [
  { ""id"": ""ana"", ""documents"": [ { ""name"": ""Aviso de privacidad"", ""required"": true, ""signed"": false },
                                    { ""name"": ""Reglamento"", ""required"": false, ""signed"": false },
                                    { ""name"": ""Contrato"", ""required"": true, ""signed"": true } ] },
  { ""id"": ""beto"", ""documents"": [ { ""name"": ""Aviso de privacidad"", ""required"": true, ""signed"": true } ] } ] }");
            _service = new DocumentsServer(_port, store);
            string runtime = Path.Combine(TestSupport.NewFolder(), "120.0.2210.91");
            Directory.CreateDirectory(runtime);
            // WEBVIEW2_BROWSER_EXECUTABLE_FOLDER tells WebView2 which runtime folder to use; it is
            // set for the whole process, and the empty folder here is named like a runtime
            // version.
            Environment.SetEnvironmentVariable("WEBVIEW2_BROWSER_EXECUTABLE_FOLDER", runtime);
        }

        public void Dispose()
        {
            _service.Dispose();
        }

        private JObject Request(string identity = "ana", string token = "tk-1")
        {
            string url = "http://127.0.0.1:" + _port;
            // With DocumentTypeOwner "2" every listed field is checked, as the next test shows.
            // Path is also where the component writes Documentos\Documentos.log.
            return new JObject
            {
                ["Authorization"] = token, ["IdentityId"] = identity, ["DocumentTypeOwner"] = "2", ["ServiceId"] = "s", ["LicenseId"] = "l",
                ["Rfc"] = "EKU9003173C9", ["RoleId"] = "r", ["TransportKey"] = "k", ["Flow"] = "firma", ["Path"] = _path,
                ["UrlBase"] = url, ["UrlCryptoService"] = url + "/crypto", ["UrlDocuments"] = url + "/documents/view"
            };
        }

        [Fact]
        public void ValidateInputData_ChecksEachFieldInOrder()
        {
            var validator = new Validator();
            JObject request = Request();
            // The second argument asks for the stricter check, which the complete request still
            // passes.
            Assert.False(validator.ValidateInputData(request.ToString(), true).HayError);

            string[] fields = { "Authorization", "IdentityId", "ServiceId", "LicenseId", "Rfc", "RoleId", "TransportKey", "Flow", "Path", "UrlBase", "UrlCryptoService", "UrlDocuments" };
            // Blanking fields from last to first leaves the earlier ones valid. Each message then
            // names the newly blanked field only if fields are checked in the listed order and the
            // first failure is reported; a single space counts as blank.
            foreach (string field in Enumerable.Reverse(fields))
            {
                request[field] = " ";
                Assert.Equal(field + " no es válido", validator.ValidateInputData(request.ToString(), true).MensajeError);
            }
        }

        [Fact]
        public void ValidateInputData_TypeRulesAndBadInput()
        {
            var validator = new Validator();
            JObject request = Request();
            request["DocumentTypeOwner"] = "1";
            request["ServiceId"] = request["LicenseId"] = request["Rfc"] = request["RoleId"] = request["TransportKey"] = "";
            // For owner type 1 the default check accepts empty ServiceId, LicenseId, Rfc, RoleId
            // and TransportKey.
            Assert.False(validator.ValidateInputData(request.ToString()).HayError);
            // The flag makes TransportKey required, while the four fields checked before it are
            // still skipped for type 1, so TransportKey is the first failure.
            Assert.Equal("TransportKey no es válido", validator.ValidateInputData(request.ToString(), true).MensajeError);

            foreach (string type in new[] { "0", "3", "abc" })
            {
                request["DocumentTypeOwner"] = type;
                // Only 1 and 2 are accepted, and a non-numeric value gets the same message as an
                // out-of-range number.
                Assert.Equal("DocumentTypeOwner solo admite el valor 1 o 2", validator.ValidateInputData(request.ToString()).MensajeError);
            }
            Assert.Equal("La cadena de entrada no puede ser null o vacía", validator.ValidateInputData("  ").MensajeError);
            // The JSON literal null parses but yields no object, which is reported apart from
            // malformed text; for malformed text, the parser's own error follows the prefix.
            Assert.Equal("La cadena de entrada no pudo ser deserializada con éxito", validator.ValidateInputData("null").MensajeError);
            Assert.StartsWith("Error al deserializar los datos: ", validator.ValidateInputData("{ \"Flow\": ").MensajeError);
        }

        [Fact]
        public void ExecuteDocumentsToSign_CountsPendingDocuments()
        {
            JObject answer = JObject.Parse(_documents.ExecuteDocumentsToSign(Request().ToString()));
            Assert.False((bool)answer["Errores"]);
            // ana's two unsigned documents are counted whatever their required flag; the signed
            // Contrato is not.
            Assert.Equal(2, (int)answer["Documentos"]);

            answer = JObject.Parse(_documents.ExecuteDocumentsToSign(Request(token: "otro").ToString()));
            Assert.True((bool)answer["Errores"]);
            // A token missing from the store's list is rejected by the server, and its message
            // comes back in MensajeError.
            Assert.Equal("Token de autorización no válido", (string)answer["MensajeError"]);

            answer = JObject.Parse(_documents.ExecuteDocumentsToSign(Request(identity: "").ToString()));
            // Validation failures reach the answer with a "Validator: " prefix.
            Assert.Equal("Validator: IdentityId no es válido", (string)answer["MensajeError"]);
        }

        /// <summary>Stands in for the page's script once the viewer shows the page: posts the message.</summary>
        private static Task<string> FirmaEnVisor(string mensaje)
        {
            return Task.Run(() =>
            {
                for (int i = 0; i < 300; i++)
                {
                    FrmViewer visor = null;
                    try
                    {
                        visor = Application.OpenForms.OfType<FrmViewer>().FirstOrDefault();
                    }
                    catch (InvalidOperationException)
                    {
                    }
                    WebView2 web = visor?.Controls.OfType<WebView2>().FirstOrDefault();
                    string pagina = null;
                    // The page counts as shown once PageText, read on the UI thread, is non-empty.
                    // The short-circuit keeps that read from running until the control and its
                    // handle exist.
                    if (web != null && web.IsHandleCreated && (pagina = (string)web.Invoke(new Func<string>(() => web.PageText))).Length > 0)
                    {
                        // ReceiveWebMessage delivers mensaje as if the page had posted it;
                        // ValidateDocumentsToSign then returns it as EventResult, as the next test
                        // checks.
                        web.Invoke(new Action(() => web.ReceiveWebMessage(mensaje)));
                        return pagina;
                    }
                    Thread.Sleep(100);
                }
                return null;
            });
        }

        [Fact]
        public void ValidateDocumentsToSign_ShowsViewerAndReturnsItsResult()
        {
            Task<string> pagina = FirmaEnVisor("{\"signed\":true}");

            JObject answer = JObject.Parse(_documents.ValidateDocumentsToSign(Request().ToString()));

            // The page lists pending documents one per line, separated by CRLF, and marks the
            // required ones; the signed Contrato is left out.
            Assert.Contains("Aviso de privacidad (requerido)\r\nReglamento", pagina.Result);
            Assert.DoesNotContain("Contrato", pagina.Result);
            Assert.False((bool)answer["Errores"]);
            // Documentos counts the pending documents and Requeridos the required ones among them:
            // 2 and 1 for ana.
            Assert.Equal(new[] { 2, 1 }, new[] { (int)answer["Documentos"], (int)answer["Requeridos"] });
            Assert.Equal("{\"signed\":true}", (string)answer["EventResult"]);
        }

        [Fact]
        public void ValidateDocumentsToSign_NothingPendingNoRuntimeOrUnreachablePage()
        {
            JObject answer = JObject.Parse(_documents.ValidateDocumentsToSign(Request(identity: "beto").ToString()));
            // With nothing pending, no viewer is opened, so no answer is waited for and
            // EventResult stays null.
            Assert.Equal(new object[] { false, 0, null }, new object[] { (bool)answer["Errores"], (int)answer["Documentos"], (string)answer["EventResult"] });

            JObject request = Request();
            // A freshly chosen free port has nothing listening, so the page cannot load.
            request["UrlDocuments"] = "http://127.0.0.1:" + TestSupport.FreePort() + "/documents/view";
            answer = JObject.Parse(_documents.ValidateDocumentsToSign(request.ToString()));
            Assert.True((bool)answer["Errores"]);
            Assert.StartsWith("ExecuteSignDocuments: ", (string)answer["MensajeError"]);
            // The count is still 2, so counting happens before the page is loaded and survives its
            // failure.
            Assert.Equal(2, (int)answer["Documentos"]);

            // Points the runtime variable at a folder that does not exist, so the runtime check
            // fails before anything is shown.
            Environment.SetEnvironmentVariable("WEBVIEW2_BROWSER_EXECUTABLE_FOLDER", Path.Combine(_path, "sin-runtime"));
            answer = JObject.Parse(_documents.ValidateDocumentsToSign(Request().ToString()));
            Assert.Equal("Validator : CheckWebView2Installation", (string)answer["MensajeError"]);

            // Both failures are also written to a log under the Path from the request.
            string log = File.ReadAllText(Path.Combine(_path, "Documentos", "Documentos.log"));
            Assert.Contains("ExecuteSignDocuments: ", log);
            Assert.Contains("WebView2 no está disponible", log);
        }
    }
}
