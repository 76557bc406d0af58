using Microsoft.Win32;
using SdkHojaElectronica;
using System;
using System.IO;
using System.Linq;

namespace ProcesadorWord
{
    /// <summary>
    /// The payroll host's part: leaves the registry values and files of an installation, then calls
    /// TProcesadorWord as a COM client does.
    /// Usage: ProcesadorWord.exe &lt;installation folder&gt; &lt;server&gt; &lt;database&gt; &lt;user&gt; &lt;password&gt; &lt;template&gt; &lt;employee id&gt;...
    /// </summary>
    public static class Program
    {
        private const string Empresa = "Software\\Computación en Acción, SA CV\\";

        public static void Main(string[] args)
        {
            if (args.Length < 7)
            {
                Console.WriteLine("Usage: ProcesadorWord.exe <installation folder> <server> <database> <user> <password> <template> <employee id>...");
                return;
            }
            string instalacion = Path.GetFullPath(args[0]);
            if (Environment.GetEnvironmentVariable("MONO_REGISTRY_PATH") == null)
            {
                Environment.SetEnvironmentVariable("MONO_REGISTRY_PATH", Path.Combine(instalacion, "registry"));
            }
            string datos = Path.Combine(instalacion, "Datos");
            string baseSql = Path.Combine(instalacion, "Base");
            Directory.CreateDirectory(datos);
            Directory.CreateDirectory(baseSql);

            // Sesion joins the file name with a backslash, as on Windows: the file goes where that
            // join points. The dictionaries are read through an XML reader, which takes the path as
            // a URI and turns the backslash into a slash: they go into the base folder itself.
            File.WriteAllText(datos + @"\" + "CONTPAQiNOMINAS.properties", "encripPassword=false\n");
            string diccionarios = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Diccionarios");
            foreach (string diccionario in Directory.GetFiles(diccionarios, "*.xml"))
            {
                File.Copy(diccionario, Path.Combine(baseSql, Path.GetFileName(diccionario)), true);
            }
            Registry.LocalMachine.CreateSubKey(Empresa + "CONTPAQ I NÓMINAS").SetValue("DirectorioDatosSQL", datos);
            RegistryKey llave = Registry.LocalMachine.CreateSubKey(Empresa + "LORLEREL I NÓMINAS");
            llave.SetValue("DirectorioDatosSQL", datos);
            llave.SetValue("DirectorioBaseSQL", baseSql);

            IProcesadorWord procesador = new TProcesadorWord();
            procesador.AsignaSesion(args[2], args[3], args[4], args[1]);
            procesador.ImprimeContratos(args.Skip(6).Select(int.Parse).ToArray(), Path.GetFullPath(args[5]));
            PoolConexiones.cerrarPools();
            Console.WriteLine("Contracts saved as " + datos + @"\" + args[2] + @"\Contratos\Contrato <name>.doc");
        }
    }
}
