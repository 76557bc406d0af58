using System;
using System.IO;

namespace Documentos.Utilities
{
    /// <summary>
    /// Bitácora de errores: líneas con fecha agregadas a Documentos.log en la carpeta configurada
    /// (la carpeta temporal hasta que se configure otra).
    /// </summary>
    public static class LogHelper
    {
        private static string _logDirectory = Path.Combine(Path.GetTempPath(), "Documentos");

        public static void ConfigureLogDirectory(string folder)
        {
            _logDirectory = folder;
        }

        public static void LogError(string message)
        {
            try
            {
                Directory.CreateDirectory(_logDirectory);
                File.AppendAllText(Path.Combine(_logDirectory, "Documentos.log"),
                    DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + " " + message + Environment.NewLine);
            }
            catch (Exception)
            {
            }
        }

        public static void LogError(string source, Exception exception)
        {
            LogError(source + ": " + exception);
        }
    }
}
