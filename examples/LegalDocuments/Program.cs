using nomDocumentos;
using System;
using System.IO;

namespace LegalDocuments
{
    /// <summary>
    /// The COM host's part: reads a JSON request from a file and calls LegalDocuments2 through
    /// ILegalDocuments2, then prints the JSON answer.
    /// Usage: LegalDocuments.exe validate|execute &lt;request.json&gt;
    /// </summary>
    public static class Program
    {
        [STAThread]
        public static int Main(string[] args)
        {
            if (args.Length != 2 || (args[0] != "validate" && args[0] != "execute"))
            {
                Console.WriteLine("Usage: LegalDocuments.exe validate|execute <request.json>");
                return 1;
            }
            ILegalDocuments2 documents = new LegalDocuments2();
            string request = File.ReadAllText(args[1]);
            Console.WriteLine(args[0] == "validate" ? documents.ValidateDocumentsToSign(request) : documents.ExecuteDocumentsToSign(request));
            return 0;
        }
    }
}
