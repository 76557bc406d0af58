// Replacement for the remote documents service that LegalDocuments2 calls: an HTTP server on
// 127.0.0.1 serving from a JSON store file, read on every request:
//   { "tokens": ["..."], "identities": [ { "id": "...", "documents": [ { "name": "...", "required": true, "signed": false } ] } ] }
// GET /documents/uptodate?identityId=ID  (Authorization header = a token): the identity's unsigned
//     documents as {"documents":[{"name":..,"required":..}]}; 401 problem details for an unknown token.
// GET /documents/view?identityId=ID: an HTML page listing the identity's unsigned documents.
// Usage: DocumentsService.exe <port> <store.json>
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;

namespace DocumentsService
{
    public class DocumentsServer : IDisposable
    {
        private readonly HttpListener _listener = new HttpListener();
        private readonly string _storeFile;

        public DocumentsServer(int port, string storeFile)
        {
            _storeFile = storeFile;
            _listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            _listener.Start();
            new Thread(Serve) { IsBackground = true }.Start();
        }

        public static void Main(string[] args)
        {
            using (new DocumentsServer(int.Parse(args[0]), args[1]))
            {
                Console.WriteLine("Documents service on http://127.0.0.1:" + args[0] + "/ (Ctrl+C to stop)");
                Thread.Sleep(Timeout.Infinite);
            }
        }

        public void Dispose()
        {
            _listener.Close();
        }

        private void Serve()
        {
            while (_listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = _listener.GetContext();
                }
                catch (Exception)
                {
                    return;
                }
                try
                {
                    Answer(context);
                }
                catch (Exception ex)
                {
                    Send(context.Response, 500, "application/problem+json", Problem(500, ex.Message));
                }
            }
        }

        private void Answer(HttpListenerContext context)
        {
            JObject store = JObject.Parse(File.ReadAllText(_storeFile));
            string identityId = context.Request.QueryString["identityId"];
            JObject identity = store["identities"].Children<JObject>().FirstOrDefault(i => (string)i["id"] == identityId);
            var pending = identity == null
                ? new JObject[0]
                : identity["documents"].Children<JObject>().Where(d => !(bool)d["signed"]).ToArray();

            switch (context.Request.Url.AbsolutePath.TrimEnd('/'))
            {
                case "/documents/uptodate":
                    string token = context.Request.Headers["Authorization"];
                    if (!store["tokens"].Values<string>().Contains(token))
                    {
                        Send(context.Response, 401, "application/problem+json", Problem(401, "Token de autorización no válido"));
                    }
                    else if (identity == null)
                    {
                        Send(context.Response, 404, "application/problem+json", Problem(404, "Identidad no encontrada: " + identityId));
                    }
                    else
                    {
                        var documents = pending.Select(d => new JObject { ["name"] = d["name"], ["required"] = d["required"] });
                        Send(context.Response, 200, "application/json", new JObject { ["documents"] = new JArray(documents) }.ToString(Formatting.None));
                    }
                    break;

                case "/documents/view":
                    var html = new StringBuilder("<html><head><meta charset=\"utf-8\"><title>Documentos por firmar</title></head><body>");
                    html.Append("<h1>Documentos por firmar</h1><ul>");
                    foreach (JObject d in pending)
                    {
                        html.Append("<li>").Append(WebUtility.HtmlEncode((string)d["name"]))
                            .Append((bool)d["required"] ? " (requerido)" : "").Append("</li>");
                    }
                    html.Append("</ul><button onclick=\"window.chrome.webview.postMessage(JSON.stringify({signed:true}))\">Firmar</button></body></html>");
                    Send(context.Response, 200, "text/html; charset=utf-8", html.ToString());
                    break;

                default:
                    Send(context.Response, 404, "application/problem+json", Problem(404, "No encontrado"));
                    break;
            }
        }

        private static string Problem(int status, string title)
        {
            return new JObject { ["title"] = title, ["status"] = status }.ToString(Formatting.None);
        }

        private static void Send(HttpListenerResponse response, int status, string contentType, string body)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(body);
            response.StatusCode = status;
            response.ContentType = contentType;
            response.ContentLength64 = bytes.Length;
            response.OutputStream.Write(bytes, 0, bytes.Length);
            response.Close();
        }
    }
}
