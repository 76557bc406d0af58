/*
 * Exposes the signing component to COM clients as methods that take a JSON request and answer with
 * a serialized OutputData. Both entry points first set the log directory from the request's Path,
 * run ValidateInputData (field checks plus a WebView2 runtime check), deserialize the request and
 * ask ApiService.IsUpToDate for the documents pending for it. ValidateDocumentsToSign then opens
 * the FrmViewer dialog through ExecuteSignDocuments when documents are pending and reports total
 * and required counts. ExecuteDocumentsToSign reports only the total count and never opens the
 * viewer.
 */
using Documentos.Logic;
using Documentos.Models;
using DocumentsViewer;
using DocumentsViewer.nomService.nomCrypto;
using Documentos.Utilities;
using Microsoft.Web.WebView2.Core;
using Newtonsoft.Json;
using System;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;

namespace nomDocumentos
{
    /// <summary>
    /// ClassInterfaceType.None means COM clients reach this class only through ILegalDocuments2,
    /// whose explicit implementations follow; ProgId gives the name used for late-bound creation.
    /// </summary>
    [ClassInterface(ClassInterfaceType.None)]
    [Guid("6F71B5CB-5257-4444-AA42-3D058392FEF8")]
    [ProgId("LegalDocuments2")]
    public class LegalDocuments2 : ILegalDocuments2
    {

        string ILegalDocuments2.ValidateDocumentsToSign(string data)
        {
            OutputData outputData = new OutputData();
            try
            {
                SetDefaultLogger(data);

                // The validation result replaces the empty OutputData; on failure it is returned
                // as is, so the caller sees the validator or WebView2 message.
                outputData = ValidateInputData(data);
                if (outputData.Errores)
                {
                    return JsonConvert.SerializeObject(outputData);
                }

                // The text is parsed again because the validator returns only its result, not the
                // object; a null here is a second guard.
                InputData inputData = JsonConvert.DeserializeObject<InputData>(data);
                if (inputData == null)
                {
                    outputData.Errores = true;
                    outputData.MensajeError = "Los datos de entrada no son válidos.";
                    return JsonConvert.SerializeObject(outputData);
                }

                ApiService apiService = new ApiService();
                // Blocks until the asynchronous check completes, since this COM method has to
                // return a plain string.
                UpToDateChecker utdResult = apiService.IsUpToDate(inputData).GetAwaiter().GetResult();

                // A service error leaves the counts at their defaults and passes back the error
                // title; with no error and no documents, the validated, error-free result is
                // returned unchanged.
                if (utdResult.Error)
                {
                    outputData.Errores = true;
                    outputData.MensajeError = utdResult.Errors.Title;
                }
                else if (utdResult.Documents?.Any() == true)
                {
                    // The returned OutputData replaces the current one, so EventResult and any
                    // viewer error come from ExecuteSignDocuments, and the counts are added
                    // afterwards. Example: three documents with two marked Required give
                    // Documentos 3 and Requeridos 2.
                    outputData = ExecuteSignDocuments(JsonConvert.SerializeObject(inputData));
                    outputData.Documentos = utdResult.Documents.Count();
                    outputData.Requeridos = utdResult.Documents.Count(d => d.Required);
                }

            }
            catch (Exception ex)
            {
                // Any exception in the steps above, including from IsUpToDate or deserialization,
                // is reported in the JSON instead of reaching the COM client.
                outputData.Errores = true;
                outputData.MensajeError = "Ocurrió un error: " + ex.Message;
                LogHelper.LogError(nameof(ILegalDocuments2.ValidateDocumentsToSign), ex);
            }
            return JsonConvert.SerializeObject(outputData);
        }


        /// <summary>
        /// Runs the same validation and up-to-date check as ValidateDocumentsToSign, but only fills
        /// Documentos.
        /// </summary>
        string ILegalDocuments2.ExecuteDocumentsToSign(string data)
        {
            OutputData outputData = new OutputData();

            SetDefaultLogger(data);

            outputData = ValidateInputData(data);
            if (outputData.Errores)
            {
                return JsonConvert.SerializeObject(outputData);
            }

            InputData inputData = JsonConvert.DeserializeObject<InputData>(data);
            if (inputData == null)
            {
                outputData.Errores = true;
                outputData.MensajeError = "Los datos de entrada no son válidos.";
                return JsonConvert.SerializeObject(outputData);
            }

            ApiService apiService = new ApiService();
            UpToDateChecker utdResult = apiService.IsUpToDate(inputData).GetAwaiter().GetResult();

            if (utdResult.Error)
            {
                outputData.Errores = true;
                outputData.MensajeError = utdResult.Errors.Title;
            }
            else if (utdResult.Documents?.Any() == true)
            {
                outputData.Documentos = utdResult.Documents.Count();
            }

            return JsonConvert.SerializeObject(outputData);
        }

        private OutputData ExecuteSignDocuments(string data)
        {
            OutputData outputData = new OutputData();
            try
            {
                // ExecuteView receives the request JSON, then ShowDialog blocks until the form
                // closes; Result and Error are read afterwards, and the using block disposes the
                // form once they are copied.
                using (FrmViewer viewer = new FrmViewer(true))
                {

                    viewer.ExecuteView(data);
                    viewer.ShowDialog();
                    // EventResult holds the viewer's Result in every case; when Error is set, the
                    // same text also becomes the error message.
                    outputData.EventResult = viewer.Result;

                    if (viewer.Error)
                    {
                        outputData.Errores = true;
                        outputData.MensajeError = "ExecuteSignDocuments: " + viewer.Result;
                        LogHelper.LogError("ExecuteSignDocuments: " + viewer.Result);
                    }
                }
            }
            catch (Exception ex)
            {
                outputData.Errores = true;
                outputData.MensajeError = "ExecuteSignDocuments: " + ex.Message;
                LogHelper.LogError(nameof(ExecuteSignDocuments), ex);
            }
            return outputData;
        }

        private OutputData ValidateInputData(string data, bool validateKey = false)
        {
            OutputData outputData = new OutputData();
            try
            {
                Validator validator = new Validator();

                string error = String.Empty;

                ValidacionResultado resultado = validator.ValidateInputData(data, validateKey);
                if (resultado.HayError)
                {
                    outputData.Errores = true;
                    outputData.MensajeError = "Validator: " + resultado.MensajeError;
                }

                // Checked regardless of the field result; a WebView2 failure sets its own message
                // in place of any validator message.
                if (!CheckWebView2Installation(out error))
                {
                    outputData.Errores = true;
                    outputData.MensajeError = "Validator : CheckWebView2Installation" + error;
                }
            }
            catch (Exception ex)
            {
                LogHelper.LogError(nameof(ValidateInputData), ex);
            }

            return outputData;
        }

        /// <summary>
        /// Points the log directory at a Documentos folder under the request's Path, e.g. Path
        /// "logs" gives "logs\Documentos". Unparsable JSON or a missing Path throws inside the try
        /// and is ignored, so ConfigureLogDirectory is simply not called.
        /// </summary>
        private void SetDefaultLogger(string data)
        {
            try
            {
                InputData d = JsonConvert.DeserializeObject<InputData>(data);

                if (d.Path.Length > 0)
                {
                    LogHelper.ConfigureLogDirectory(Path.Combine(d.Path, "Documentos"));
                }
            }
            catch (Exception ex)
            {
                ex.Message.ToString();

            }
        }

        /// <summary>
        /// Verifica que WebView2 este instalado. 
        /// </summary>
        /// <param name="version">Versión de WebView2 instalada.</param>
        /// <returns>true si WebView2 está instalado o false si no lo está.</returns>
        private bool CheckWebView2Installation(out string version)
        {
            try
            {
                // On success version carries the installed runtime version; a null or empty string
                // is treated as no runtime.
                version = CoreWebView2Environment.GetAvailableBrowserVersionString();

                if (string.IsNullOrEmpty(version))
                {
                    LogHelper.LogError("WebView2 no está disponible en este sistema.");
                    return false;
                }

                return true;
            }
            catch (Exception ex)
            {
                LogHelper.LogError(nameof(CheckWebView2Installation), ex);
                // Hands the exception message back through version so the caller can append it to
                // its error text.
                version = ex.Message;
                return false;
            }
        }
    }
}
