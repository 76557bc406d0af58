using Documentos.Models;
using Microsoft.Web.WebView2.Core;
using Microsoft.Web.WebView2.WinForms;
using Newtonsoft.Json;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace DocumentsViewer
{
    /// <summary>
    /// Visor modal de los documentos por firmar. Se cierra cuando la página envía su resultado o
    /// cuando la navegación falla; si no, lo cierra el usuario.
    /// </summary>
    public class FrmViewer : Form
    {
        private IContainer components;
        private WebView2 webView;

        /// <param name="onTop">Mantiene la ventana por encima de la del host COM.</param>
        public FrmViewer(bool onTop)
        {
            InitializeComponent();
            this.TopMost = onTop;
        }

        /// <summary>Lo que la página envió (mensaje web) o el error de la navegación.</summary>
        public string Result { get; private set; }

        /// <summary>La navegación falló.</summary>
        public bool Error { get; private set; }

        /// <summary>Navega a UrlDocuments para la identidad de la solicitud.</summary>
        public void ExecuteView(string data)
        {
            InputData inputData = JsonConvert.DeserializeObject<InputData>(data);
            string separador = inputData.UrlDocuments.Contains("?") ? "&" : "?";
            this.webView.Source = new Uri(inputData.UrlDocuments + separador + "identityId=" + Uri.EscapeDataString(inputData.IdentityId));
        }

        private void webView_NavigationCompleted(object sender, CoreWebView2NavigationCompletedEventArgs e)
        {
            if (!e.IsSuccess)
            {
                Error = true;
                Result = "Error de navegación: " + e.WebErrorStatus + (e.HttpStatusCode > 0 ? " (HTTP " + e.HttpStatusCode + ")" : "");
                this.Close();
            }
        }

        private void webView_WebMessageReceived(object sender, CoreWebView2WebMessageReceivedEventArgs e)
        {
            Result = e.TryGetWebMessageAsString();
            this.Close();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.webView = new WebView2();
            this.SuspendLayout();
            // 
            // webView
            // 
            this.webView.Dock = DockStyle.Fill;
            this.webView.Name = "webView";
            this.webView.NavigationCompleted += new EventHandler<CoreWebView2NavigationCompletedEventArgs>(this.webView_NavigationCompleted);
            this.webView.WebMessageReceived += new EventHandler<CoreWebView2WebMessageReceivedEventArgs>(this.webView_WebMessageReceived);
            // 
            // FrmViewer
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(800, 600);
            this.Controls.Add(this.webView);
            this.Name = "FrmViewer";
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "Documentos por firmar";
            this.ResumeLayout(false);
        }
    }
}
