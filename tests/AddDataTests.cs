/*
 * Exercises the XML side of the viewer: GetXmlData classifies a file, and FileToTreeDataMap turns
 * a CFDI into flat attribute values, row-numbered grids and typed conceptos, or into a TreeView.
 * ConfigLoader reads the JSON layout schema. FileToTreeDataMap keeps its results in static
 * members, so each test that reads MapResult, MapGrids or LConceptos first calls CleanDataMap and
 * then loads. The typed conceptos are also kept per file path in LConceptosMap. The config test
 * checks that a text load and a stream load give equal but distinct SchemaConfig objects, and that
 * a parse failure keeps the last good one.
 */
using ADD.DocsViewer.XmlData;
using ADD.SchemaDocs.Config;
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Xunit;

namespace Tests
{
    public class AddDataTests
    {
        [Fact]
        public void GetXmlData_IdentifiesCfdiRetencionesAndBalanza()
        {
            // Each call reads the file and reports document kind, schema and version, and for a
            // CFDI also its TipoDeComprobante value.
            var cfdi = XmlDocument.GetXmlData(TestSupport.DataFile("factura40.xml"));
            Assert.Equal(new[] { "CFDI", "CFDI", "4.0", "I" }, new[] { cfdi.TipoDocumento, cfdi.Schema, cfdi.Version, cfdi.TipoComprobante });

            var retenciones = XmlDocument.GetXmlData(TestSupport.DataFile("retenciones20.xml"));
            Assert.Equal(new[] { "Retenciones", "Retenciones", "2.0" }, new[] { retenciones.TipoDocumento, retenciones.Schema, retenciones.Version });

            var balanza = XmlDocument.GetXmlData(TestSupport.DataFile("balanza.xml"));
            // The balanza sample yields an empty Version, while kind and schema still read
            // Balanza.
            Assert.Equal(new[] { "Balanza", "Balanza", "" }, new[] { balanza.TipoDocumento, balanza.Schema, balanza.Version });
        }

        [Fact]
        public void LoadXmlFileInTreeView_MapsValuesGridsAndTypedConceptos()
        {
            string file = TestSupport.DataFile("factura40.xml");
            // MapResult and MapGrids are static and outlive a test, so they are cleared before
            // loading.
            FileToTreeDataMap.CleanDataMap();
            FileToTreeDataMap.LoadXmlFileInTreeView(file);

            Assert.Equal("EKU9003173C9", FileToTreeDataMap.MapResult.Single(p => p.Key == "Comprobante.Emisor.Rfc").Value);
            // The root attribute is found by a suffix with a leading dot, so its key carries
            // something before Comprobante, unlike the exact Emisor key above.
            Assert.Equal("I", FileToTreeDataMap.MapResult.Single(p => p.Key.EndsWith(".Comprobante.TipoDeComprobante")).Value);

            // Repeated Concepto nodes share one grid entry whose values carry a Row starting at 1;
            // row 2 is the second concepto, whose Importe is 500.00.
            var conceptos = FileToTreeDataMap.MapGrids.Single(g => g.Key == "Conceptos.Concepto").Value;
            Assert.Equal("500.00", conceptos.Single(v => v.Row == 2 && v.Key == "Conceptos.Concepto.Importe").Value);
            Assert.Equal(new[] { 1, 2, 3, 4 }, conceptos.Select(v => v.Row).Distinct());

            // Typed conceptos keep each concepto's own transfer and withholding lists: the first
            // has two of each and the second has no transfers.
            var typed = FileToTreeDataMap.LConceptos.LConceptos;
            Assert.Equal(4, typed.Count);
            // LConceptos is the very object stored under the file path.
            Assert.Same(FileToTreeDataMap.LConceptos, FileToTreeDataMap.LConceptosMap[file]);
            Assert.Equal("Asesoría contable", typed[0].Descripcion);
            Assert.Equal(new[] { "160.00", "80.00" }, typed[0].LTranslados.Select(t => t.Importe));
            Assert.Equal(new[] { "001", "002" }, typed[0].LRetenciones.Select(r => r.Impuesto));
            Assert.Empty(typed[1].LTranslados);

            // Clearing empties the flat maps; LConceptosMap is checked again only after the
            // reload.
            FileToTreeDataMap.CleanDataMap();
            Assert.Empty(FileToTreeDataMap.MapResult);
            Assert.Empty(FileToTreeDataMap.MapGrids);

            // The same file again: its typed conceptos replace the ones of the first load.
            FileToTreeDataMap.LoadXmlFileInTreeView(file);
            Assert.Same(FileToTreeDataMap.LConceptos, FileToTreeDataMap.LConceptosMap[file]);
            // The reload builds a fresh list, so references kept from the first load no longer
            // match the map.
            Assert.NotSame(typed, FileToTreeDataMap.LConceptos.LConceptos);
        }

        [Fact]
        public void LoadXmlFileInTreeView_OnlyIngresoAndEgresoGetTypedConceptos()
        {
            // The altered comprobante type is written to a new folder, which leaves the shared
            // sample untouched and gives a path with no earlier LConceptosMap entry.
            string text = File.ReadAllText(TestSupport.DataFile("factura40.xml")).Replace("TipoDeComprobante=\"I\"", "TipoDeComprobante=\"T\"");
            string file = Path.Combine(TestSupport.NewFolder(), "traslado.xml");
            File.WriteAllText(file, text);
            FileToTreeDataMap.CleanDataMap();

            FileToTreeDataMap.LoadXmlFileInTreeView(file);

            // With type T no typed conceptos are stored for the file, yet the generic Conceptos
            // grid is still built.
            Assert.False(FileToTreeDataMap.LConceptosMap.ContainsKey(file));
            Assert.Contains(FileToTreeDataMap.MapGrids, g => g.Key == "Conceptos.Concepto");
        }

        [Fact]
        public void LoadXmlFileInTreeView_FillsTreeWithAttributeTagsAndText()
        {
            string file = TestSupport.DataFile("factura40.xml");
            var treeView = new TreeView();

            // This overload fills the given TreeView; only the tree is asserted, so no
            // CleanDataMap comes before it.
            FileToTreeDataMap.LoadXmlFileInTreeView(treeView, file);

            TreeNode comprobante = treeView.Nodes[0].Nodes[0];
            Assert.Equal(file, treeView.Nodes[0].Text);
            Assert.StartsWith("cfdi:Comprobante ", comprobante.Text);
            var emisor = comprobante.Nodes.Cast<TreeNode>().Single(n => n.Text.StartsWith("cfdi:Emisor"));
            // A node's Tag holds its attributes as a list of name and value tuples, and Tuple
            // equality finds the pair.
            Assert.Contains(Tuple.Create("Rfc", "EKU9003173C9"), (System.Collections.Generic.List<Tuple<string, string>>)emisor.Tag);
            TreeNode nota = comprobante.Nodes.Cast<TreeNode>().Single(n => n.Text == "cfdi:Addenda").Nodes[0];
            // The Addenda's first child carries its text as ToolTipText.
            Assert.Equal("Gracias por su preferencia", nota.ToolTipText);
        }

        /// <summary>
        /// Holds one of each config section, with a float tamano, a pipe-separated grid tipo, and
        /// one operacion and one concatena on the single dato.
        /// </summary>
        private const string Config = @"{
  ""tipodocumento"": ""Factura40"", ""titulo"": ""Factura electrónica"",
  ""vcontenedores"": [ { ""id"": 1, ""titulo"": ""Datos"", ""visible"": true, ""tamano"": 100, ""orden"": 1 } ],
  ""hcontenedores"": [ { ""id"": 10, ""padreid"": 1, ""tipo"": ""grid|4"", ""tamano"": 50.5 } ],
  ""datos"": [ { ""padreid"": 10, ""label"": ""Total:"", ""atributo"": ""Comprobante.Total"", ""key"": ""xml"", ""format"": ""moneda"", ""order"": 2,
                 ""operacion"": [ { ""operador"": ""*"", ""valor"": ""2"", ""key"": ""xml"" } ],
                 ""concatena"": [ { ""separador"": "" "", ""valor"": ""Comprobante.Moneda"", ""key"": ""xml"" } ] } ]
}";

        [Fact]
        public void LoadConfig_ReadsTextAndStream_AndBadJsonThrows()
        {
            var loader = new ConfigLoader();
            loader.LoadConfig(Config);
            SchemaConfig fromText = loader.ContentConfig;

            // The stream overload reads the same JSON as UTF-8 bytes and must yield the same
            // values.
            loader.LoadConfig(new MemoryStream(Encoding.UTF8.GetBytes(Config)));
            SchemaConfig fromStream = loader.ContentConfig;

            foreach (var config in new[] { fromText, fromStream })
            {
                Assert.Equal("Factura40", config.TipoDocumento);
                Assert.Equal("Factura electrónica", config.Titulo);
                Assert.Equal(1, config.VContenedor.Single().Orden);
                Assert.Equal(50.5f, config.HContenedor.Single().Tamano);
                Assert.Equal("grid|4", config.HContenedor.Single().Tipo);
                SchemaDatos dato = config.Datos.Single();
                // The dato has no tamano in the JSON, so Tamano keeps its default of zero.
                Assert.Equal(new object[] { 10, "moneda", 2, "*", "Comprobante.Moneda", 0 },
                    new object[] { dato.PadreId, dato.Format, dato.Order, dato.Operacion.Single().Operador, dato.Concatena.Single().Valor, dato.Tamano });
            }
            // Every load builds a new SchemaConfig rather than refilling the old one.
            Assert.NotSame(fromText, fromStream);

            Assert.ThrowsAny<Newtonsoft.Json.JsonException>(() => loader.LoadConfig("{ \"datos\": [ "));
            // A failed parse leaves ContentConfig on the last config that loaded.
            Assert.Same(fromStream, loader.ContentConfig);
        }
    }
}
