/*
 * Renders vertical containers with Contenedor.CreateVContainer and checks the values, grids and
 * sizes that come out. Each test first loads a sample into FileToTreeDataMap's static MapResult
 * and MapGrids. It then renders one container order from either an inline config or the grids.json
 * schema, passing metadatos and typed conceptos where the layout needs them. Values are read back
 * by control name, either from UCDatos or from the DataGridView named GridControl plus the
 * horizontal container id. The es-MX culture set for each test fixes currency, thousands and month
 * formats.
 */
using ADD.DocsViewer.XmlData;
using ADD.SchemaDocs.Config;
using ADD.SchemaDocs.Generico;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace Tests
{
    public class AddRenderTests
    {
        /// <summary>
        /// xUnit makes a new instance for each test, so every test runs with this culture on its
        /// thread.
        /// </summary>
        public AddRenderTests()
        {
            Thread.CurrentThread.CurrentCulture = new CultureInfo("es-MX");
        }

        private static SchemaConfig Config(string json)
        {
            var loader = new ConfigLoader();
            loader.LoadConfig(json);
            return loader.ContentConfig;
        }

        private static void Map(string dataFile)
        {
            // The maps are static, so they are cleared before each sample is loaded.
            FileToTreeDataMap.CleanDataMap();
            FileToTreeDataMap.LoadXmlFileInTreeView(TestSupport.DataFile(dataFile));
        }

        private static Panel Render(int order, SchemaConfig config, string docType = "CFDI", Metadatos metadatos = null,
            ADD.DocsViewer.XmlData.Factura33.Conceptos conceptos = null)
        {
            // The order selects which vertical containers are built; the maps, document type,
            // metadatos and conceptos are passed straight through.
            return Contenedor.CreateVContainer(order, config, FileToTreeDataMap.MapResult, FileToTreeDataMap.MapGrids, docType, metadatos, conceptos);
        }

        private static List<string[]> Rows(Control panel, int gridContainer)
        {
            var grid = (DataGridView)panel.Controls.Find("GridControl" + gridContainer, true).Single();
            // The grid's new-row placeholder is skipped and null cells read as empty strings, so
            // rows compare as plain string arrays.
            return grid.Rows.Cast<DataGridViewRow>().Where(r => !r.IsNewRow).Select(r => r.Cells.Cast<DataGridViewCell>().Select(c => (string)c.Value ?? "").ToArray()).ToList();
        }

        private static string Valor(Control panel, string name)
        {
            return ((UCDatos)panel.Controls.Find(name, true).Single()).Valor;
        }

        /// <summary>
        /// Read once per test class from the Data folder beside the test binary; several tests
        /// share it and only read it.
        /// </summary>
        private static readonly SchemaConfig Grids = Config(File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Data", "grids.json")));

        /// <summary>
        /// Sets up one container that uses every data feature: xml and metadatos keys,
        /// concatenation, the fecha, hora and moneda formats, chained operations and a procesa
        /// catalogue.
        /// </summary>
        private const string Campos = @"{ ""tipodocumento"": ""Factura40"",
  ""vcontenedores"": [ { ""id"": 1, ""titulo"": ""Comprobante"", ""orden"": 1, ""etiqueta"": ""true"", ""estilo"": ""fondo:255|255|255.borde:1.letra:Arial|9.Bold.color:0|0|128.Left"" } ],
  ""hcontenedores"": [ { ""id"": 10, ""padreid"": 1, ""tamano"": 100, ""tipo"": ""dato"" } ],
  ""datos"": [
    { ""padreid"": 10, ""label"": ""Folio:"", ""atributo"": ""Comprobante.Serie"", ""key"": ""xml"", ""visible"": true,
      ""concatena"": [ { ""separador"": ""-"", ""valor"": ""Comprobante.Folio"", ""key"": ""xml"" } ] },
    { ""padreid"": 10, ""label"": ""Fecha:"", ""atributo"": ""Comprobante.Fecha"", ""key"": ""xml"", ""format"": ""fecha"", ""visible"": true },
    { ""padreid"": 10, ""label"": ""Hora:"", ""atributo"": ""Comprobante.Fecha"", ""key"": ""xml"", ""format"": ""hora"", ""visible"": true },
    { ""padreid"": 10, ""label"": ""Total:"", ""atributo"": ""Comprobante.Total"", ""key"": ""xml"", ""format"": ""moneda"", ""visible"": true },
    { ""padreid"": 10, ""label"": ""IVA:"", ""atributo"": ""Comprobante.SubTotal"", ""key"": ""xml"", ""format"": ""moneda"", ""visible"": true,
      ""operacion"": [ { ""operador"": ""*"", ""valor"": ""16"", ""key"": ""xml"" }, { ""operador"": ""/"", ""valor"": ""100"", ""key"": ""xml"" } ] },
    { ""padreid"": 10, ""label"": ""Método:"", ""atributo"": ""Comprobante.MetodoPago"", ""key"": ""xml"", ""procesa"": ""c_MetodoPago"", ""visible"": true },
    { ""padreid"": 10, ""label"": ""Periodo:"", ""atributo"": ""InicioPeriodo"", ""key"": ""metadatos"", ""visible"": true,
      ""concatena"": [ { ""separador"": "" al "", ""valor"": ""FinPeriodo"", ""key"": ""metadatos"" } ] } ] }";

        [Fact]
        public void CreateVContainer_RendersFieldsOfOneContainer()
        {
            Map("factura40.xml");
            var metadatos = new Metadatos { InicioPeriodo = "01/11/2026", FinPeriodo = "30/11/2026" };

            Panel panel = Render(1, Config(Campos), metadatos: metadatos);

            // Control names join Ctrl_, the id 10 and the label without its colon; Serie and Folio
            // are joined by the - separator.
            Assert.Equal("A-1001", Valor(panel, "Ctrl_10_Folio"));
            Assert.Equal("30/nov/2026", Valor(panel, "Ctrl_10_Fecha"));
            Assert.Equal("10:15:00", Valor(panel, "Ctrl_10_Hora"));
            // Moneda adds the currency sign and grouping and right-aligns the text box.
            Assert.Equal("$1,533.33", Valor(panel, "Ctrl_10_Total"));
            Assert.Equal(HorizontalAlignment.Right, ((UCDatos)panel.Controls.Find("Ctrl_10_Total", true).Single()).txtValor.TextAlign);
            // Operations run in list order on the attribute: SubTotal 1500 times 16 is 24000, and
            // divided by 100 that gives 240, shown as $240.00.
            Assert.Equal("$240.00", Valor(panel, "Ctrl_10_IVA"));
            // procesa c_MetodoPago puts a description after the code PUE.
            Assert.Equal("PUE Pago en una sola exhibición", Valor(panel, "Ctrl_10_Método"));
            Assert.Equal("01/11/2026 al 30/11/2026", Valor(panel, "Ctrl_10_Periodo"));
            // Height is a whole number of 19-pixel rows, here nine for the seven fields.
            Assert.Equal(19 * (7 + 2), panel.Height);
        }

        [Fact]
        public void CreateVContainer_FormatsAndOperationsFollowTheirRules()
        {
            Map("factura40.xml");
            // Moneda now applies to a currency code and fecha to a place code, and the operations
            // become plus 500 then times 2.
            SchemaConfig config = Config(Campos.Replace(@"""Comprobante.Total"", ""key"": ""xml"", ""format"": ""moneda""", @"""Comprobante.Moneda"", ""key"": ""xml"", ""format"": ""moneda""")
                .Replace(@"""Comprobante.Fecha"", ""key"": ""xml"", ""format"": ""fecha""", @"""Comprobante.LugarExpedicion"", ""key"": ""xml"", ""format"": ""fecha""")
                .Replace(@"""operador"": ""*"", ""valor"": ""16""", @"""operador"": ""+"", ""valor"": ""500""")
                .Replace(@"""operador"": ""/"", ""valor"": ""100""", @"""operador"": ""*"", ""valor"": ""2"""));

            Panel panel = Render(1, config, metadatos: new Metadatos());

            // Text that is not a number formats as zero money, and text that is not a date formats
            // as empty.
            Assert.Equal("$0.00", Valor(panel, "Ctrl_10_Total"));
            Assert.Equal("", Valor(panel, "Ctrl_10_Fecha"));
            // No precedence applies: (1500 + 500) × 2 = 4000.
            Assert.Equal("$4,000.00", Valor(panel, "Ctrl_10_IVA"));
        }

        [Fact]
        public void CreateVContainer_ConcatenationPreliminarAndClearing()
        {
            Map("factura40.xml");
            // The Periodo separator becomes (Preliminar) and points at Estatus, which these
            // metadatos leave unset.
            SchemaConfig config = Config(Campos.Replace(@"""separador"": "" al "", ""valor"": ""FinPeriodo""", @"""separador"": "" (Preliminar)"", ""valor"": ""Estatus"""));
            // Folio gets a second concatenation, of the unset Estatus, after its Serie-Folio one.
            config.Datos[0].Concatena.Add(new SchemaDatosConcatena { Separador = " / ", Valor = "Estatus", Key = "metadatos" });

            Panel panel = Render(1, config, metadatos: new Metadatos { InicioPeriodo = "01/11/2026" });

            // With that second part empty, the Folio field shows only the Serie.
            Assert.Equal("A", Valor(panel, "Ctrl_10_Folio"));
            // The (Preliminar) separator is kept even though Estatus adds nothing.
            Assert.Equal("01/11/2026 (Preliminar)", Valor(panel, "Ctrl_10_Periodo"));
            Assert.Equal(19 * (7 + 2), panel.Height);

            // Datos[6] is the Periodo field; it now reads Serie from the XML while the metadatos
            // are empty.
            config.Datos[6].Atributo = "Comprobante.Serie";
            config.Datos[6].Key = "xml";
            panel = Render(1, config, metadatos: new Metadatos());
            Assert.Equal("A (Preliminar)", Valor(panel, "Ctrl_10_Periodo"));
            Assert.Equal(19 * (7 + 1), panel.Height);
        }

        [Fact]
        public void CreateVContainer_PutsContainersOfOneOrderSideBySide()
        {
            Map("factura40.xml");
            // Containers 5 and 6 share order 2 with tamano 60 and 40; only 5 has two columns and
            // etiqueta true.
            SchemaConfig config = Config(@"{
  ""vcontenedores"": [ { ""id"": 5, ""titulo"": ""Emisor"", ""orden"": 2, ""tamano"": 60, ""etiqueta"": ""true"" }, { ""id"": 6, ""titulo"": ""Receptor"", ""orden"": 2, ""tamano"": 40 } ],
  ""hcontenedores"": [ { ""id"": 20, ""padreid"": 5, ""tamano"": 70, ""tipo"": ""dato"" }, { ""id"": 21, ""padreid"": 5, ""tamano"": 30, ""tipo"": ""dato"" },
                       { ""id"": 30, ""padreid"": 6, ""tamano"": 100, ""tipo"": ""dato"" } ],
  ""datos"": [ { ""padreid"": 20, ""label"": ""RFC emisor:"", ""atributo"": ""Comprobante.Emisor.Rfc"", ""key"": ""xml"", ""visible"": true },
               { ""padreid"": 21, ""label"": ""Régimen:"", ""atributo"": ""Comprobante.Emisor.RegimenFiscal"", ""key"": ""xml"", ""visible"": true },
               { ""padreid"": 30, ""label"": ""RFC receptor:"", ""atributo"": ""Comprobante.Receptor.Rfc"", ""key"": ""xml"", ""visible"": true } ] }");

            Panel panel = Render(2, config);

            // The order's table is a direct child named ContenedorPanel_ plus the order.
            var table = (TableLayoutPanel)panel.Controls.Find("ContenedorPanel_2", false).Single();
            Assert.Equal(2, table.ColumnCount);
            Assert.Equal(new[] { 60f, 40f }, table.ColumnStyles.Cast<ColumnStyle>().Select(c => c.Width));
            // Each vertical container is one cell of that table, in config order.
            Control emisor = table.Controls[0], receptor = table.Controls[1];
            // Each column shows its own containers' fields, side by side, under its title when Etiqueta says so.
            Assert.Equal("EKU9003173C9", Valor(emisor, "Ctrl_5_RFC emisor"));
            Assert.Equal("601", Valor(emisor, "Ctrl_5_Régimen"));
            Assert.Empty(emisor.Controls.Find("Ctrl_6_RFC receptor", true));
            Assert.Equal("XAXX010101000", Valor(receptor, "Ctrl_6_RFC receptor"));
            // Inside Emisor, HC20 and HC21 become columns 0 and 1, sized 70 and 30.
            var columnas = emisor.Controls.OfType<TableLayoutPanel>().Single();
            Assert.Equal(new[] { 70f, 30f }, columnas.ColumnStyles.Cast<ColumnStyle>().Select(c => c.Width));
            Assert.Equal(new[] { 0, 1 }, columnas.Controls.Cast<Control>().Select(c => columnas.GetColumn(c)));
            // The title is a TextBox holding the titulo after three spaces; Receptor, without
            // etiqueta, has none.
            Assert.Equal("   Emisor", emisor.Controls.OfType<TextBox>().Single().Text);
            Assert.Empty(receptor.Controls.OfType<TextBox>());
        }

        [Fact]
        public void CreateVContainer_ConceptosGridWithTaxSubRows()
        {
            Map("factura40.xml");

            // The conceptos grid is fed from the typed conceptos rather than from MapGrids.
            Panel panel = Render(1, Grids, conceptos: FileToTreeDataMap.LConceptos);

            List<string[]> rows = Rows(panel, 11);
            // Each concepto takes as many rows as its longer tax list, and at least one: 2 + 1 + 2
            // + 2 = 7 for the four conceptos.
            Assert.Equal(7, rows.Count);
            Assert.Equal(new[] { "84111506", "Asesoría contable", "$1,000.00", "02 Sí objeto de impuesto.", "002 IVA", "$1,000.00", "0.160000", "$160.00",
                "001 ISR", "$100.00", "$1,000.00", "0.100000", "" }, rows[0]);
            // Continuation rows leave the concepto columns blank and carry the next transfer and
            // withholding side by side.
            Assert.Equal(new[] { "", "", "", "", "003 IEPS", "$1,000.00", "0.080000", "$80.00", "002 IVA", "$106.67", "$1,000.00", "0.106667", "" }, rows[1]);
            Assert.Equal(new[] { "84111507", "Declaración anual", "$500.00", "01 No objeto de impuesto." }, rows[2].Take(4));
            // Two transfers and no withholding, then two transfers and one withholding.
            Assert.Equal(new[] { "84111508", "Cálculo de nómina", "$800.00", "02 Sí objeto de impuesto.", "002 IVA", "$800.00", "0.160000", "$128.00",
                "", "", "", "", "" }, rows[3]);
            Assert.Equal(new[] { "", "", "", "", "003 IEPS", "$800.00", "0.080000", "$64.00", "", "", "", "", "" }, rows[4]);
            Assert.Equal(new[] { "002 IVA", "$500.00", "0.160000", "$80.00", "001 ISR", "$6.25", "$500.00", "0.012500", "" }, rows[5].Skip(4));
            Assert.Equal(new[] { "", "", "", "", "003 IEPS", "$500.00", "0.080000", "$40.00", "", "", "", "", "" }, rows[6]);
            Assert.Equal(19 * 5, panel.Height);
        }

        [Fact]
        public void CreateVContainer_RelatedCfdisGrid()
        {
            Map("factura40.xml");

            // Order 2 of grids.json holds the related CFDI grid, numbered 21, and type and UUID
            // fill its only row.
            List<string[]> rows = Rows(Render(2, Grids, conceptos: FileToTreeDataMap.LConceptos), 21);

            Assert.Equal(new[] { new[] { "04 ", "11111111-2222-3333-4444-555555555555" } }, rows);
        }

        [Fact]
        public void CreateVContainer_PayrollGrids()
        {
            Map("nomina12.xml");

            // Orders 3 to 7 hold the payroll grids, each numbered ten times its order plus one.
            List<string[]> percepciones = Rows(Render(3, Grids), 31);
            Assert.Equal(new[] { "P001", "SUE", "Sueldo", "$10,000.00", "$0.00", "$10,000.00" }, percepciones[0]);
            Assert.Equal(new[] { "P019", "HEX", "Horas extra", "$1,000.00", "$1,000.00", "$2,000.00" }, percepciones[1]);
            // The OP002 row comes last and fills only the final amount, leaving the two before it
            // blank.
            Assert.Equal(new[] { "OP002", "OPS", "Subsidio para el empleo", "", "", "$500.00" }, percepciones.Last());

            Assert.Equal(new[] { new[] { "$35,000.00", "5", "$24,000.00" } }, Rows(Render(4, Grids), 41));
            // The deduction rows come in the order D002 then D001, each showing its amount both
            // raw and as money.
            Assert.Equal(new[] { new[] { "D002", "ISR", "1500.00", "$1,500.00" }, new[] { "D001", "IMSS", "300.00", "$300.00" } }, Rows(Render(5, Grids), 51));
            Assert.Equal(new[] { new[] { "3", "02 Enfermedad en general.", "$900.00", "900.00" } }, Rows(Render(6, Grids), 61));
            Assert.Equal(new[] { new[] { "2", "01 Dobles", "4", "$2,000.00", "2000.00" } }, Rows(Render(7, Grids), 71));
        }

        [Fact]
        public void CreateVContainer_PaymentsRelatedDocumentsWithTheirTaxes()
        {
            Map("pagos20.xml");

            // Each related document takes as many rows as its longer tax list, and at least one: 1
            // + 1 + 2 + 1 = 5 rows.
            List<string[]> rows = Rows(Render(8, Grids), 81);

            Assert.Equal(new[] { "AAAA0000-0000-0000-0000-000000000001", "1", "$1,160.00", "$1,000.00", "002", "Tasa", "0.160000", "$160.00", "001", "$100.00" }, rows[0]);
            // A document without taxes, then one whose taxes come after it and one with a withholding alone.
            Assert.Equal(new[] { "AAAA0000-0000-0000-0000-000000000003", "1", "$300.00", "", "", "", "", "", "", "" }, rows[1]);
            Assert.Equal(new[] { "AAAA0000-0000-0000-0000-000000000002", "2", "$1,160.00", "$500.00", "002", "Tasa", "0.160000", "$80.00", "002", "$106.67" }, rows[2]);
            Assert.Equal(new[] { "", "", "", "$500.00", "003", "Tasa", "0.080000", "$40.00", "", "" }, rows[3]);
            Assert.Equal(new[] { "AAAA0000-0000-0000-0000-000000000004", "1", "$200.00", "", "", "", "", "", "001", "$20.00" }, rows[4]);
            Assert.Equal(5, rows.Count);
        }

        [Fact]
        public void CreateVContainer_GenericGrid()
        {
            Map("balanza.xml");

            // With Balanza as the document type, order 9 builds grid 91 with one row per entry of
            // the balanza sample.
            Assert.Equal(new[] { new[] { "1000", "$10.00" }, new[] { "2000", "$30.00" } }, Rows(Render(9, Grids, "Balanza"), 91));
        }
    }
}
