/*
 * Takes an XML path and an optional config path, which defaults to factura40.json beside the
 * executable, and asks XmlDocument.GetXmlData what kind of document the XML is. A RepAuxFol
 * document is parsed into a TreeView and a System.Xml document and handed to FrmAuxFolios. Any
 * other document is parsed by FileToTreeDataMap into static maps, which
 * Contenedor.CreateVContainer then reads to build one control per distinct container order in the
 * schema config.
 */
using ADD.DocsViewer.ViewerManager;
using ADD.DocsViewer.XmlData;
using ADD.SchemaDocs.AuxiliarFolio;
using ADD.SchemaDocs.Config;
using ADD.SchemaDocs.Generico;
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;

namespace DocsViewer
{
    /// <summary>
    /// The document-viewing host's part: identifies an XML file and shows it, a folio auxiliary
    /// report in its own form, any other document rendered from a schema configuration.
    /// Usage: DocsViewer.exe &lt;file.xml&gt; [&lt;config.json&gt;]
    /// </summary>
    public static class Program
    {
        [STAThread]
        public static void Main(string[] args)
        {
            if (args.Length < 1)
            {
                Console.WriteLine("Usage: DocsViewer.exe <file.xml> [<config.json>]");
                return;
            }
            // Resolves a relative argument against the current directory before any loader sees
            // it.
            string file = Path.GetFullPath(args[0]);
            string config = args.Length > 1 ? args[1] : Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "factura40.json");
            // TipoDocumento alone picks the branch below.
            SchemaType tipo = ADD.DocsViewer.XmlData.XmlDocument.GetXmlData(file);
            Application.EnableVisualStyles();

            if (tipo.TipoDocumento == "RepAuxFol")
            {
                // The TreeView is never shown and only holds the parsed nodes. tree.Nodes[0]
                // throws if loading leaves the tree empty.
                var tree = new TreeView();
                FileToTreeDataMap.LoadXmlFileInTreeView(tree, file);
                var documento = new System.Xml.XmlDocument();
                documento.Load(file);
                var reporte = new FrmAuxFolios();
                reporte.LoadData(tree.Nodes[0].Nodes, file, documento);
                Application.Run(reporte);
                return;
            }

            // Fills the static MapResult, MapGrids and LConceptos that the container loop reads,
            // so it must run before that loop.
            FileToTreeDataMap.LoadXmlFileInTreeView(file);
            var loader = new ConfigLoader();
            // ContentConfig is read only after LoadConfig has been given the file's text.
            loader.LoadConfig(File.ReadAllText(config));
            SchemaConfig schema = loader.ContentConfig;
            var form = new Form
            {
                Text = schema.Titulo + " - " + Path.GetFileName(file),
                AutoScroll = true,
                BackColor = Color.White,
                ClientSize = new Size(1000, 720)
            };
            // Docked Top: the last one added shows first, so the orders go in descending.
            foreach (int orden in schema.VContenedor.Select(v => v.Orden).Distinct().OrderByDescending(o => o))
            {
                // Orders 1, 3, 2, 3 give 3, 2, 1, one container per order, and every container
                // reads the same static maps.
                form.Controls.Add(Contenedor.CreateVContainer(orden, schema, FileToTreeDataMap.MapResult, FileToTreeDataMap.MapGrids,
                    tipo.TipoDocumento, null, FileToTreeDataMap.LConceptos));
            }
            // Blocks until the form is closed.
            Application.Run(form);
        }
    }
}
