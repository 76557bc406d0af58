/*
 * Checks the WinForms layout built from a SchemaConfig, and the folio auxiliary report. Contenedor
 * first places vertical containers as rows of a main TableLayoutPanel. It then turns one of them
 * into a table whose columns are its horizontal containers, each filled with UCDatos controls from
 * the AttributeMaps that name that column. StyleControlManager parses dot-separated style strings
 * into colours, border, font and alignment. The report tests load a sample through
 * FileToTreeDataMap and System.Xml, hand both to FrmAuxFolios.LoadData, and read back labels and
 * grid cells; the last one puts a logging xdg-open script first on PATH.
 */
using ADD.SchemaDocs.AuxiliarFolio;
using ADD.SchemaDocs.Config;
using ADD.SchemaDocs.Format;
using ADD.SchemaDocs.Generico;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace Tests
{
    public class AddLayoutTests
    {
        [Fact]
        public void ConfigureContainers_LaysOutTableFromAttributeMaps()
        {
            // Sets up four vertical containers with orders 1, 2, 2 and 3; 5 and 6 share order 2,
            // and only 1 and 2 own horizontal containers.
            var loader = new ConfigLoader();
            loader.LoadConfig(@"{
  ""vcontenedores"": [ { ""id"": 1, ""orden"": 1 }, { ""id"": 5, ""orden"": 2 }, { ""id"": 6, ""orden"": 2 }, { ""id"": 2, ""orden"": 3 } ],
  ""hcontenedores"": [ { ""id"": 10, ""padreid"": 1, ""tamano"": 70 }, { ""id"": 11, ""padreid"": 1, ""tamano"": 30 }, { ""id"": 20, ""padreid"": 2, ""tamano"": 100 } ],
  ""datos"": [ { ""padreid"": 10, ""label"": ""a"" }, { ""padreid"": 10, ""label"": ""b"" }, { ""padreid"": 10, ""label"": ""c"" },
               { ""padreid"": 11, ""label"": ""d"" }, { ""padreid"": 20, ""label"": ""e"" } ] }");
            SchemaConfig config = loader.ContentConfig;

            TableLayoutPanel principal;
            // The main table comes back through the out parameter, with panels named VC plus the
            // container id.
            Contenedor.ConfigureVContainers(out principal, config);

            Assert.Equal("VC1", principal.GetControlFromPosition(0, 0).Name);
            // Containers that share an Orden take no row, and the next one takes the row after.
            Assert.Equal("VC2", principal.GetControlFromPosition(0, 1).Name);
            Assert.Equal(2, principal.Controls.Count);
            // Four containers in the config give only two panels and two row styles.
            Assert.Equal(new[] { 60f, 20f }, principal.RowStyles.Cast<RowStyle>().Select(r => r.Height));

            // Container names join VC id, an underscore and HC id; only maps naming a column of
            // VC1 end up in its table, so txtOtro of VC2_HC20 is left out.
            var maps = new List<AttributeMap>
            {
                new AttributeMap { Container = "VC1_HC10", ControlName = "txtTotal", Etiqueta = "Total", Orden = 3 },
                new AttributeMap { Container = "VC1_HC10", ControlName = "txtRfc", Etiqueta = "RFC", Orden = 1 },
                new AttributeMap { Container = "VC1_HC10", ControlName = "txtFecha", Etiqueta = "Fecha", Orden = 2 },
                new AttributeMap { Container = "VC1_HC11", ControlName = "txtFolio", Etiqueta = "Folio", Orden = 1 },
                new AttributeMap { Container = "VC2_HC20", ControlName = "txtOtro", Etiqueta = "Otro", Orden = 1 }
            };
            // The columns are HC10 and HC11, the two with padreid 1, sized by their tamano of 70
            // and 30.
            TableLayoutPanel tabla = Contenedor.ConfigureHContainers(config, "VC1", maps);

            var contenedores = tabla.Controls.Cast<UCContenedor>().ToList();
            Assert.Equal(new[] { "VC1_HC10", "VC1_HC11" }, contenedores.Select(c => c.Name));
            Assert.Equal(new[] { 70f, 30f }, tabla.ColumnStyles.Cast<ColumnStyle>().Select(c => c.Width));
            // Added in descending Orden and docked Top, so the last one added shows first.
            Assert.Equal(new[] { "txtRfc", "txtFecha", "txtTotal" }, contenedores[0].Controls.Cast<UCDatos>().Reverse().Select(d => d.Name));
            // Each UCDatos is named after ControlName and shows the map's Etiqueta.
            Assert.Equal("Fecha", ((UCDatos)contenedores[0].Controls["txtFecha"]).Etiqueta);
            Assert.Equal(new[] { "txtFolio" }, contenedores[1].Controls.Cast<Control>().Select(d => d.Name));
        }

        [Fact]
        public void StyleControlManager_ParsesColoursBorderFontAndAlignment()
        {
            // Segments split on dots: fondo and color take R|G|B, borde with a value gives
            // FixedSingle, and letra takes family|size. A bare word names the font style or the
            // alignment, and CenterRight ends as Right on a text box.
            var texto = StyleControlManager.ApplyStyleTextBox(new TextBox(), "fondo:10|20|30.borde:1.letra:Arial|9.BoldUnderline.color:1|2|3.CenterRight");
            Assert.Equal(Color.FromArgb(10, 20, 30), texto.BackColor);
            Assert.Equal(BorderStyle.FixedSingle, texto.BorderStyle);
            Assert.Equal(FontStyle.Bold | FontStyle.Underline, texto.Font.Style);
            Assert.Equal(9f, texto.Font.Size);
            Assert.Equal(Color.FromArgb(1, 2, 3), texto.ForeColor);
            Assert.Equal(HorizontalAlignment.Right, texto.TextAlign);

            // An empty borde value clears the border, replacing the Fixed3D the panel had.
            var panel = StyleControlManager.ApplyStylePanel(new Panel { BorderStyle = BorderStyle.Fixed3D }, "fondo:0|0|255.borde:");
            Assert.Equal(new object[] { Color.FromArgb(0, 0, 255), BorderStyle.None }, new object[] { panel.BackColor, panel.BorderStyle });
            var sinEstilo = new TextBox { BackColor = Color.Red };
            // An empty style string returns the same control and changes nothing.
            Assert.Same(sinEstilo, StyleControlManager.ApplyStyleTextBox(sinEstilo, ""));
            Assert.Equal(Color.Red, sinEstilo.BackColor);

            // For grid columns, a colour component of 300 comes out as 44 (300 minus 256), and
            // Left maps to MiddleLeft.
            DataGridViewCellStyle columna = StyleControlManager.ApplyStyleGridColumn("fondo:1|1|1.borde:.letra:Arial|8.BoldItalic.color:300|0|0.Left");
            Assert.Equal(FontStyle.Italic, columna.Font.Style);
            Assert.Equal(Color.FromArgb(44, 0, 0), columna.ForeColor);
            Assert.Equal(DataGridViewContentAlignment.MiddleLeft, columna.Alignment);
            // On the text box path, a component of 300 together with an empty style segment raises
            // ArgumentException.
            Assert.Throws<ArgumentException>(() => StyleControlManager.ApplyStyleTextBox(new TextBox(), "fondo:300|0|0.borde:.letra:Arial|9..color:0|0|0.Left"));
        }

        /// <summary>The folio auxiliary report as the host opens it; the path it keeps may be another than the file read.</summary>
        private static FrmAuxFolios Reporte(string archivo, string rutaGuardada)
        {
            // The es-MX culture fixes month names and number grouping, as in 05/mar/2026 and
            // 1,160.50, and it stays set on the thread.
            Thread.CurrentThread.CurrentCulture = new CultureInfo("es-MX");
            var tree = new TreeView();
            ADD.DocsViewer.XmlData.FileToTreeDataMap.LoadXmlFileInTreeView(tree, archivo);
            var documento = new System.Xml.XmlDocument();
            documento.Load(archivo);
            var reporte = new FrmAuxFolios();
            // LoadData takes the children of the root node, which is titled with the file path,
            // along with the separately parsed XmlDocument.
            reporte.LoadData(tree.Nodes[0].Nodes, rutaGuardada, documento);
            return reporte;
        }

        private static string Texto(Control form, string name)
        {
            // Find searches nested controls; Single fails the test when the name is missing or
            // repeated.
            return form.Controls.Find(name, true).Single().Text;
        }

        [Fact]
        public void FrmAuxFolios_ShowsHeaderAndOneRowPerComprobante()
        {
            string archivo = TestSupport.DataFile("auxfolios.xml");
            using (FrmAuxFolios reporte = Reporte(archivo, archivo))
            {
                Assert.Equal("Periodo: Marzo 2026", Texto(reporte, "lblPeriodo"));
                Assert.Equal("RFC:EKU9003173C9", Texto(reporte, "lblRFC"));
                Assert.Equal("No Orden/Trámite:ABC6912345/26", Texto(reporte, "lblNumOrden"));
                Assert.Equal("Versión del Comprobante: 1.3", Texto(reporte, "lblVersion"));
                Assert.Equal("Tipo de Solicitud:AF", Texto(reporte, "lblTipoSolicitud"));

                var grid = (DataGridView)reporte.Controls.Find("gridDatos", true).Single();
                var rows = grid.Rows.Cast<DataGridViewRow>().Select(r => r.Cells.Cast<DataGridViewCell>().Select(c => (string)c.Value).ToArray()).ToList();
                Assert.Equal(new[] { "P-101", "05/mar/2026", "AAAA0000-0000-0000-0000-000000000001", "XAXX010101000", "1,160.50", "USD", "17.2500" }, rows[0]);
                // The second row leaves folio and date blank, and the third fills only those two.
                Assert.Equal(new[] { "", "", "AAAA0000-0000-0000-0000-000000000002", "URE180429TM6", "5.00", "MXN", "1.0000" }, rows[1]);
                Assert.Equal(new[] { "P-102", "06/mar/2026", "", "", "", "", "" }, rows[2]);
                Assert.Equal(3, rows.Count);
            }
        }

        [Fact]
        public void FrmAuxFolios_VerXmlOpensTheFileOrItsCopy()
        {
            // xdg-open stands for the desktop's association: this one writes down what it was asked to open.
            string bin = TestSupport.NewFolder();
            string abiertos = Path.Combine(bin, "abiertos.txt");
            File.WriteAllText(Path.Combine(bin, "xdg-open"), "#!/bin/sh\nprintf '%s\\n' \"$1\" >> " + abiertos + "\n");
            // chmod +x makes the script runnable, and WaitForExit makes sure that is done before
            // the button can start it.
            System.Diagnostics.Process.Start("chmod", "+x " + Path.Combine(bin, "xdg-open")).WaitForExit();
            string path = Environment.GetEnvironmentVariable("PATH");
            Environment.SetEnvironmentVariable("PATH", bin + ":" + path);
            try
            {
                string archivo = TestSupport.DataFile("auxfolios.xml");
                string carpeta = Path.GetDirectoryName(archivo);
                // A path kept as on Windows, of a file that is gone: the copy goes to the "VP" folder that the code builds.
                string ausente = carpeta + @"\auxfolios.xml";
                // The expected copy path is built the same way: the folder name with VP appended,
                // then a backslash and the file name, where on this platform the backslash is part
                // of a file name.
                string copia = carpeta + "VP" + @"\auxfolios.xml";
                foreach (string ruta in new[] { archivo, ausente })
                {
                    // Both runs read the real sample; only the path handed to LoadData differs.
                    using (FrmAuxFolios reporte = Reporte(archivo, ruta))
                    {
                        // Show comes first because PerformClick raises Click only for a button
                        // that can be selected, which needs a visible form.
                        reporte.Show();
                        ((Button)reporte.Controls.Find("btnXML", true).Single()).PerformClick();
                    }
                }

                Assert.True(Directory.Exists(carpeta + "VP"));
                // The copy is written from the loaded document, so it holds the sample's
                // attributes.
                Assert.Contains("NumOrden=\"ABC6912345/26\"", File.ReadAllText(copia));
                // The opener runs as its own process, so the log is polled up to 50 times at 100
                // ms (about five seconds) until both lines are in.
                for (int i = 0; i < 50 && (!File.Exists(abiertos) || File.ReadAllLines(abiertos).Length < 2); i++)
                {
                    Thread.Sleep(100);
                }
                // Lines come in click order: first the existing file as is, then the copy made for
                // the missing path.
                Assert.Equal(new[] { archivo, copia }, File.ReadAllLines(abiertos));
            }
            finally
            {
                Environment.SetEnvironmentVariable("PATH", path);
            }
        }
    }
}
