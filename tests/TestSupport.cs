using Mono.Data.Sqlite;
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using Xunit;

// WinForms controls and the library's static maps are shared: the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    internal static class TestSupport
    {
        /// <summary>Mono keeps HKLM under MONO_REGISTRY_PATH, read once per process: one folder for all tests.</summary>
        public static readonly string RegistryFolder = NewFolder();

        /// <summary>The registry key that Sesion reads the data folder from.</summary>
        public const string SesionKey = "Software\\Computación en Acción, SA CV\\CONTPAQ I NÓMINAS";

        static TestSupport()
        {
            Environment.SetEnvironmentVariable("MONO_REGISTRY_PATH", RegistryFolder);
        }

        public static int FreePort()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        /// <summary>Runs SQL on a SQLite file, the values as parameters @p0, @p1...</summary>
        public static void Sqlite(string file, string sql, params object[] values)
        {
            using (var connection = new SqliteConnection("Data Source=" + file + ";Version=3"))
            using (var command = new SqliteCommand(sql, connection))
            {
                connection.Open();
                for (int i = 0; i < values.Length; i++)
                {
                    command.Parameters.AddWithValue("@p" + i, values[i]);
                }
                command.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// A copy of a file of tests/Data under a name of its own, so that no test finds the
        /// LConceptosMap entry that another left for the same file.
        /// </summary>
        public static string DataFile(string name)
        {
            string source = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Data", name);
            string copy = Path.Combine(NewFolder(), name);
            File.Copy(source, copy);
            return copy;
        }

        public static string NewFolder()
        {
            string folder = Path.Combine(Path.GetTempPath(), "tests-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            return folder;
        }
    }
}
