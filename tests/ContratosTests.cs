/*
 * Exercises contract printing end to end. Each test builds a SQLite-backed database served over
 * TDS by TdsServer, along with the registry values, properties file and dictionaries a payroll
 * installation leaves. It then calls ImprimeContratos through IProcesadorWord and reads back the
 * files written under the data folder. Templates are plain text, so the output can be compared as
 * text. Tests that expect a message box start Responde before printing, because printing does not
 * return until the box is closed.
 */
using Microsoft.Win32;
using SdkHojaElectronica;
using SqlServer;
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using Xunit;

namespace Tests
{
    public class ContratosTests : IDisposable
    {
        private readonly string _datos = TestSupport.NewFolder();
        private readonly string _plantillas = TestSupport.NewFolder();
        private readonly int _port = TestSupport.FreePort();
        private readonly TdsServer _server;
        /// <summary>
        /// Twelve copies of a 31-character sentence, trimmed of the final space, give 371
        /// characters. This lets the test show that text longer than 255 characters reaches the
        /// contract whole.
        /// </summary>
        private readonly string _funciones = string.Concat(Enumerable.Repeat("Registrar y conciliar pólizas. ", 12)).Trim();

        public ContratosTests()
        {
            string sql = TestSupport.NewFolder();
            // The file name matches the company passed to AsignaSesion in Imprime, and the user
            // and password given to TdsServer below are the ones Imprime logs in with.
            string db = Path.Combine(sql, "empresa7.sqlite");
            TestSupport.Sqlite(db, "CREATE TABLE nom10006 (idpuesto INTEGER, descripcion TEXT)");
            TestSupport.Sqlite(db, "CREATE TABLE nom10001 (idempleado INTEGER, nombrelargo TEXT, sexo TEXT, idpuesto INTEGER, funciones TEXT)");
            // Both employees point to puesto 3, whose description fills the puesto tag; employee
            // 12, used later, has no row at all.
            TestSupport.Sqlite(db, "INSERT INTO nom10006 VALUES (@p0, @p1)", 3, "Contador general");
            TestSupport.Sqlite(db, "INSERT INTO nom10001 VALUES (@p0, @p1, @p2, @p3, @p4)", 10, "Laura Gómez Ríos", "F", 3, _funciones);
            TestSupport.Sqlite(db, "INSERT INTO nom10001 VALUES (@p0, @p1, @p2, @p3, @p4)", 11, "Pedro Salas Vega", "M", 3, "Cobranza.");
            _server = new TdsServer(_port, sql, "nominas", "Clave7");

            // What a payroll installation leaves: the data and base folders in the registry, the
            // properties file and the dictionaries.
            string baseSql = TestSupport.NewFolder();
            foreach (string diccionario in Directory.GetFiles(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Diccionarios")))
            {
                File.Copy(diccionario, Path.Combine(baseSql, Path.GetFileName(diccionario)));
            }
            // With the flag set to false, the password given to AsignaSesion is sent as given, as
            // SesionTests shows.
            File.WriteAllText(_datos + @"\" + "CONTPAQiNOMINAS.properties", "encripPassword=false\n");
            // Writing under LocalMachine needs a process with rights to change that hive.
            Registry.LocalMachine.CreateSubKey(TestSupport.SesionKey).SetValue("DirectorioDatosSQL", _datos);
            // A second key, derived from SesionKey by replacing part of its name, carries both the
            // data folder and the base folder holding the copied dictionaries.
            RegistryKey llave = Registry.LocalMachine.CreateSubKey(TestSupport.SesionKey.Replace("CONTPAQ", "LORLEREL"));
            llave.SetValue("DirectorioDatosSQL", _datos);
            llave.SetValue("DirectorioBaseSQL", baseSql);
        }

        public void Dispose()
        {
            // The pools are static and outlive this test instance, so they are emptied before the
            // server stops; otherwise a later test could be handed a pooled connection to a server
            // that is gone.
            PoolConexiones.cerrarPools();
            _server.Dispose();
        }

        private void Imprime(string plantilla, params int[] empleados)
        {
            IProcesadorWord procesador = new TProcesadorWord();
            procesador.AsignaSesion("empresa7", "nominas", "Clave7", "127.0.0.1," + _port);
            procesador.ImprimeContratos(empleados, plantilla);
        }

        private string Plantilla(string texto)
        {
            string plantilla = Path.Combine(_plantillas, "Contrato.txt");
            File.WriteAllText(plantilla, texto);
            return plantilla;
        }

        private string Contrato(string nombre, string extension = ".doc")
        {
            // Contracts land in a Contratos folder under the company's folder inside the
            // registry's data folder. Each is named "Contrato ", then the employee's full name,
            // then the extension.
            return File.ReadAllText(_datos + @"\empresa7\Contratos\Contrato " + nombre + extension);
        }

        /// <summary>Answers the next message box as a user would, and gives its text.</summary>
        private static Task<string> Responde(DialogResult respuesta)
        {
            return Task.Run(() =>
            {
                // Polls every 100 ms for up to 300 tries, about 30 seconds. On timeout it returns
                // null, which makes the caller's Assert.Contains fail.
                for (int i = 0; i < 300; i++)
                {
                    Form caja = null;
                    try
                    {
                        // Enumerating OpenForms from this worker thread can throw
                        // InvalidOperationException if the UI thread opens or closes a form
                        // meanwhile; the catch just retries on the next pass.
                        caja = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.GetType().Name == "MessageBoxForm");
                    }
                    catch (InvalidOperationException)
                    {
                    }
                    if (caja != null && caja.IsHandleCreated)
                    {
                        // The message text is read from a private field by reflection; when that
                        // field does not exist, the form's Text is used instead.
                        FieldInfo campo = caja.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance);
                        string texto = campo == null ? caja.Text : (string)campo.GetValue(caja);
                        // Setting DialogResult on the UI thread closes the modal box and hands
                        // respuesta back to the code that showed it.
                        caja.Invoke(new Action(() => caja.DialogResult = respuesta));
                        return texto;
                    }
                    Thread.Sleep(100);
                }
                return null;
            });
        }

        [Fact]
        public void ImprimeContratos_SavesOneContractPerEmployeeWithItsValues()
        {
            // The stored sex letter becomes a word, puesto is looked up in nom10006 by idpuesto,
            // an unknown tag stays as written, and a tag used twice is replaced both times.
            string plantilla = Plantilla("Contrato de <EMPLEADOS_NombreLargo>, sexo <EMPLEADOS_Sexo>, puesto <EMPLEADOS_Puesto>.\nFunciones: <EMPLEADOS_Funciones>\nOtro: <EMPLEADOS_Desconocido>\nFirma: <EMPLEADOS_NombreLargo>\n");

            Imprime(plantilla, 10, 11);

            Assert.Equal("Contrato de Laura Gómez Ríos, sexo Femenino, puesto Contador general.\nFunciones: " + _funciones
                + "\nOtro: <EMPLEADOS_Desconocido>\nFirma: Laura Gómez Ríos\n", Contrato("Laura Gómez Ríos"));
            // Confirms the premise of the previous assertion: the full text compared there is
            // longer than 255 characters.
            Assert.True(_funciones.Length > 255);
            Assert.StartsWith("Contrato de Pedro Salas Vega, sexo Masculino, puesto Contador general.\nFunciones: Cobranza.\n", Contrato("Pedro Salas Vega"));

            // A .dotx template gives .docx contracts; an employee with no row keeps none of the values of the one before.
            string dotx = Path.ChangeExtension(plantilla, ".dotx");
            File.Copy(plantilla, dotx);
            // Employee 12 has no row, so its contract is named "Contrato .docx" and every known
            // tag becomes empty. This proves values from employee 11 are not carried over.
            Imprime(dotx, 11, 12);
            Assert.StartsWith("Contrato de Pedro Salas Vega, sexo Masculino", Contrato("Pedro Salas Vega", ".docx"));
            Assert.Equal("Contrato de , sexo , puesto .\nFunciones: \nOtro: <EMPLEADOS_Desconocido>\nFirma: \n", Contrato("", ".docx"));
        }

        [Fact]
        public void ImprimeContratos_TemplateWithoutKnownTagsAsksAndStops()
        {
            string plantilla = Plantilla("Contrato de <NOMBRE_DESCONOCIDO> con <OTRA>.\n");
            // Started before printing because Imprime blocks until the box is answered; answering
            // No stops the run.
            Task<string> caja = Responde(DialogResult.No);

            Imprime(plantilla, 10);

            Assert.Contains("no contiene etiquetas válidas", caja.Result);
            // No Contratos folder means no contract was written at all.
            Assert.False(Directory.Exists(_datos + @"\empresa7\Contratos\"));
        }

        [Fact]
        public void ImprimeContratos_MissingTemplateIsReported()
        {
            // The box only informs, so it is answered with OK; printing still stops without
            // creating the output folder.
            Task<string> caja = Responde(DialogResult.OK);

            Imprime(Path.Combine(_plantillas, "NoExiste.txt"), 10);

            Assert.Contains("No se encontró el archivo", caja.Result);
            Assert.False(Directory.Exists(_datos + @"\empresa7\Contratos\"));
        }
    }
}
