// Stand-in for the WebView2 SDK: its runtime is a browser engine that does not run here. It reports
// a runtime version only while the folder that WEBVIEW2_BROWSER_EXECUTABLE_FOLDER names exists (the
// folder's name is the version). Its control fetches the page over HTTP, shows the page's text and
// raises NavigationCompleted with the outcome; it runs no script, so ReceiveWebMessage stands in
// for the page's chrome.webview.postMessage.
using System;
using System.IO;
using System.Net;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace Microsoft.Web.WebView2.Core
{
    public static class CoreWebView2Environment
    {
        public static string GetAvailableBrowserVersionString()
        {
            string folder = Environment.GetEnvironmentVariable("WEBVIEW2_BROWSER_EXECUTABLE_FOLDER");
            if (string.IsNullOrEmpty(folder) || !Directory.Exists(folder))
            {
                return null;
            }
            return Path.GetFileName(folder.TrimEnd('/', '\\'));
        }
    }

    /// <summary>
    /// Only some members of the SDK's enum are declared, with the SDK's values, so a status such as
    /// Timeout or ServerUnreachable is never reported here.
    /// </summary>
    public enum CoreWebView2WebErrorStatus
    {
        Unknown = 0,
        ConnectionAborted = 9,
        CannotConnect = 12,
        HostNameNotResolved = 13,
        ErrorHttpInvalidServerResponse = 8
    }

    public class CoreWebView2NavigationCompletedEventArgs : EventArgs
    {
        public bool IsSuccess { get; internal set; }
        public int HttpStatusCode { get; internal set; }
        public CoreWebView2WebErrorStatus WebErrorStatus { get; internal set; }
    }

    public class CoreWebView2WebMessageReceivedEventArgs : EventArgs
    {
        private readonly string _message;

        internal CoreWebView2WebMessageReceivedEventArgs(string message)
        {
            _message = message;
        }

        /// <summary>
        /// Returns the message exactly as passed to ReceiveWebMessage; the SDK's method throws
        /// ArgumentException when the page posted something other than a string, which this stub
        /// never does.
        /// </summary>
        public string TryGetWebMessageAsString()
        {
            return _message;
        }
    }
}

namespace Microsoft.Web.WebView2.WinForms
{
    using Microsoft.Web.WebView2.Core;

    public class WebView2 : Control
    {
        private readonly TextBox _page = new TextBox { Multiline = true, ReadOnly = true, Dock = DockStyle.Fill, ScrollBars = ScrollBars.Vertical };
        private Uri _source;

        public WebView2()
        {
            Controls.Add(_page);
        }

        public event EventHandler<CoreWebView2NavigationCompletedEventArgs> NavigationCompleted;
        public event EventHandler<CoreWebView2WebMessageReceivedEventArgs> WebMessageReceived;

        /// <summary>The page's text as shown.</summary>
        public string PageText
        {
            get { return _page.Text; }
        }

        /// <summary>Setting it navigates, once the control has a window.</summary>
        public Uri Source
        {
            get { return _source; }
            set
            {
                _source = value;
                if (IsHandleCreated)
                {
                    Navigate();
                }
            }
        }

        /// <summary>What the page would post to its host with chrome.webview.postMessage.</summary>
        public void ReceiveWebMessage(string message)
        {
            WebMessageReceived?.Invoke(this, new CoreWebView2WebMessageReceivedEventArgs(message));
        }

        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);
            if (_source != null)
            {
                Navigate();
            }
        }

        private void Navigate()
        {
            Uri uri = _source;
            Task.Run(() => Fetch(uri)).ContinueWith(t => BeginInvoke((Action)(() =>
            {
                _page.Text = t.Result.Item2;
                NavigationCompleted?.Invoke(this, t.Result.Item1);
            })));
        }

        private static Tuple<CoreWebView2NavigationCompletedEventArgs, string> Fetch(Uri uri)
        {
            var args = new CoreWebView2NavigationCompletedEventArgs();
            string html = string.Empty;
            try
            {
                var request = (HttpWebRequest)WebRequest.Create(uri);
                using (var response = (HttpWebResponse)request.GetResponse())
                using (var reader = new StreamReader(response.GetResponseStream()))
                {
                    args.HttpStatusCode = (int)response.StatusCode;
                    html = reader.ReadToEnd();
                }
                args.IsSuccess = true;
            }
            catch (WebException ex)
            {
                var response = ex.Response as HttpWebResponse;
                if (response != null)
                {
                    args.HttpStatusCode = (int)response.StatusCode;
                    args.WebErrorStatus = CoreWebView2WebErrorStatus.ErrorHttpInvalidServerResponse;
                    html = new StreamReader(response.GetResponseStream()).ReadToEnd();
                }
                else
                {
                    args.WebErrorStatus = ex.Status == WebExceptionStatus.NameResolutionFailure
                        ? CoreWebView2WebErrorStatus.HostNameNotResolved
                        : CoreWebView2WebErrorStatus.CannotConnect;
                }
            }
            return Tuple.Create(args, PlainText(html));
        }

        private static string PlainText(string html)
        {
            string text = Regex.Replace(html, "<(script|style)[^>]*>.*?</\\1>", "", RegexOptions.Singleline | RegexOptions.IgnoreCase);
            text = Regex.Replace(text, "<(br|/p|/li|/h\\d|/div|/tr|/title)[^>]*>", "\r\n", RegexOptions.IgnoreCase);
            text = Regex.Replace(text, "<[^>]+>", "");
            text = Regex.Replace(WebUtility.HtmlDecode(text), "[ \\t]+", " ");
            return Regex.Replace(text, "(\\s*\\r?\\n)+", "\r\n").Trim();
        }
    }
}
