/*
 * Reads an XML file into a TreeView that is never shown, with one node per element. Each node's
 * text is the element's qualified name and its Tag holds the element's attribute name/value pairs.
 * The tree is then walked depth-first to flatten every attribute into key/value pairs. Keys take
 * the form Parent.Child.Attribute, with prefixes and punctuation stripped, and the children of
 * repeated or listed element kinds are also grouped by row into named grids. When a cfdi:Conceptos
 * node is reached for an income or expense voucher, its concepts and their transferred and
 * withheld taxes are copied into a Conceptos object stored under the file name. All results live
 * in static fields shared across calls, so MapResult and MapGrids keep growing until CleanDataMap
 * is called, while the second LoadXmlFileInTreeView overload only fills a caller's TreeView and
 * touches none of this state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using System.Xml;

namespace ADD.DocsViewer.XmlData
{
    /// <summary>
    ///     Clase para cargar un documento XML, capturando principalmente el TreeView con Nodo.
    /// </summary>
    public static class FileToTreeDataMap
    {
        #region Variables

        /// <summary>
        /// Flat list of every attribute found, keyed Parent.Child.Attribute. It is a list, not a
        /// dictionary, so repeated keys from sibling elements are kept as separate entries in
        /// document order.
        /// </summary>
        private static List<KeyValuePair<string, string>> _mapresult =
            new List<KeyValuePair<string, string>>();

        /// <summary>
        /// Each entry pairs a grid label such as "Conceptos.Concepto" with the row-numbered
        /// attribute values of one group of sibling elements.
        /// </summary>
        private static List<KeyValuePair<string, List<DataMapGridValue>>> _mapGrids =
            new List<KeyValuePair<string, List<DataMapGridValue>>>();

        /// <summary>
        /// Concepts of the cfdi:Conceptos node handled most recently; AddNodeRecursive replaces it
        /// with a new instance each time it handles one.
        /// </summary>
        private static Factura33.Conceptos _conceptosDocsXML33 =
            new Factura33.Conceptos();

        /// <summary>
        /// Keyed by file name without directory, so two files with the same name in different
        /// folders share one entry.
        /// </summary>
        private static Dictionary<string, Factura33.Conceptos> _conceptosMap =
            new Dictionary<string, Factura33.Conceptos>();

        /// <summary>
        /// Set only by the one-argument LoadXmlFileInTreeView, to the part of the path after the
        /// last backslash.
        /// </summary>
        private static string _fileName = string.Empty;

        #endregion

        #region Propiedades

        /// <summary>
        ///     Propiedad para obtener o establecerlos Valores del Mapa (Clave, Valor).
        /// </summary>
        public static List<KeyValuePair<string, string>> MapResult
        {
            get { return _mapresult; }
            set { _mapresult = value; }
        }

        /// <summary>
        ///     Propiedad para obtener o establecerlos Valores del Mapa de los grids.
        /// </summary>
        public static List<KeyValuePair<string, List<DataMapGridValue>>> MapGrids
        {
            get { return _mapGrids; }
            set { _mapGrids = value; }
        }

        /// <summary>
        ///     Propiedad para obtener o establecerlos Valores de los conceptos.
        /// </summary>
        public static Factura33.Conceptos LConceptos
        {
            get { return _conceptosDocsXML33; }
            set { _conceptosDocsXML33 = value; }
        }

        public static Dictionary<string, Factura33.Conceptos> LConceptosMap
        {
            get { return _conceptosMap; }
            set { _conceptosMap = value; }
        }

        /// <summary>
        ///     Propiedad para obtener o establecerlos Valores nombre de archivo.
        /// </summary>
        public static string FileName
        {
            get { return _fileName; }
            set { _fileName = value; }
        }

        #endregion

        /// <summary>
        ///     Limpiar Mapa principal de pestañas.
        /// </summary>
        public static void CleanDataMap()
        {
            // Only the two lists are emptied; FileName and LConceptos keep their last values.
            _mapresult.Clear();
            _mapGrids.Clear();
        }

        /// <summary>
        ///     Obtener el mapeo clave-valor.
        /// </summary>
        public static List<KeyValuePair<string, string>> GetDataMapValues()
        {
            // Returns the field itself rather than a copy, so later loads and CleanDataMap change
            // the list the caller holds.
            return _mapresult;
        }

        /// <summary>
        /// Same field as MapGrids under a second name; setting either one replaces the list that
        /// both return.
        /// </summary>
        public static List<KeyValuePair<string, List<DataMapGridValue>>>
            GetDataMapGridValues
        {
            get { return _mapGrids; }
            set { _mapGrids = value; }
        }

        /// <summary>
        ///     Carga el documento XML, rellenando un TreeView.
        /// </summary>
        /// <param name="fileName">Nombre del archivo XML</param>
        public static void LoadXmlFileInTreeView(string fileName)
        {
            // The tree is only built so that CallRecursive can walk it; it is never attached to a
            // form.
            TreeView treeView = new TreeView();
            // Keeps the part after the last backslash: "docs\a.xml" gives "a.xml", and a name with
            // no backslash is kept whole.
            var array = fileName.Split('\\');
            FileName = array[array.Length - 1];

            XmlTextReader reader = null;

            try
            {
                // Suspends redrawing while nodes are added; EndUpdate in the finally block resumes
                // it even when reading throws.
                treeView.BeginUpdate();
                reader = new XmlTextReader(fileName);
                // With no resolver, external resources referenced by the file, such as DTDs, are
                // not fetched.
                reader.XmlResolver = null;

                // The top node carries the path as given and has no Tag. The document's root
                // element becomes its child, and from here tn tracks the element currently open.
                var tn = new TreeNode(fileName);
                treeView.Nodes.Add(tn);

                while (reader.Read())
                {
                    // A fresh list is made for each node read, so every element's Tag owns its own
                    // attributes, and elements without attributes get an empty list.
                    List<Tuple<string, string>> attributes = new List<Tuple<string, string>>();

                    TreeNode tnChild = null;

                    if (reader.NodeType == XmlNodeType.Element)
                    {
                        // Captured before the attribute loop, because after MoveToAttribute the
                        // reader sits on an attribute and IsEmptyElement no longer describes the
                        // element.
                        bool isEmptyElement = reader.IsEmptyElement;
                        StringBuilder sb = new StringBuilder();
                        sb.Append(reader.Name);

                        int countAtributes = reader.AttributeCount;
                        if (countAtributes > 0)
                        {
                            // Elements with attributes get a trailing space in their text, so
                            // later exact comparisons such as "cfdi:Conceptos" only match elements
                            // that have none.
                            sb.Append(" ");

                            for (int innerAtt = 0; innerAtt < countAtributes; innerAtt++)
                            {
                                // Moving by index visits every attribute the reader reports,
                                // namespace declarations such as xmlns:cfdi included, so these
                                // also reach the maps.
                                reader.MoveToAttribute(innerAtt);
                                attributes.Add(new Tuple<string, string>(reader.Name, reader.Value));
                            }
                        }

                        // A self-closing element produces no EndElement, so it is added as a leaf
                        // and tn stays on the parent.
                        if (isEmptyElement)
                        {
                            tnChild = new TreeNode(sb.ToString());
                            tnChild.Tag = attributes;
                            tn.Nodes.Add(tnChild);
                        }
                        else
                        {
                            tnChild = new TreeNode(sb.ToString());
                            tnChild.Tag = attributes;
                            if (tn == null)
                            {
                                tn = new TreeNode();
                            }

                            tn.Nodes.Add(tnChild);
                            // Descends into the new element so that its children and text attach
                            // to it until the matching EndElement.
                            tn = tn.Nodes[tn.Nodes.Count - 1];
                        }
                    }
                    else if (reader.NodeType == XmlNodeType.EndElement)
                    {
                        // Climbs back to the enclosing element; after the root element closes, tn
                        // is the file node again.
                        tn = tn.Parent;
                    }
                    else if (reader.NodeType == XmlNodeType.XmlDeclaration)
                    {
                    }
                    else if (reader.NodeType == XmlNodeType.None)
                    {
                        // Leaves without running CallRecursive, so the maps stay as they were; the
                        // finally block still runs.
                        return;
                    }
                    else if (reader.NodeType == XmlNodeType.Text)
                    {
                        // Text content is kept only as the enclosing element's tooltip, never in
                        // the maps; if an element has several text pieces, the last one read
                        // remains.
                        tn.ToolTipText = reader.Value;
                    }
                }
            }
            finally
            {
                treeView.EndUpdate();
                reader.Close();
            }

            // Runs only after the whole file was read without an exception, so the maps are built
            // from a complete tree.
            CallRecursive(treeView);
        }

        /// <summary>
        ///     Recorrido recursivo.
        /// </summary>
        /// <param name="treeView">TreeView con las etiquetas del XML.</param>
        private static void CallRecursive(TreeView treeView)
        {
            // The tree holds just the file node at the top, so the walk starts one level above the
            // document's root element.
            foreach (TreeNode node in treeView.Nodes)
            {
                AddNodeRecursive(node);
            }
        }

        /// <summary>
        ///     Captura de nodos y nodos hijos, en recorrido recursivo.
        /// </summary>
        /// <param name="treeNode"></param>
        private static void AddNodeRecursive(TreeNode treeNode)
        {
            // A leaf adds nothing by itself, because its attributes were already recorded while
            // its parent was processed.
            if (treeNode.Nodes.Count > 0)
            {
                var dataMapGrid = new List<DataMapGridValue>();
                var lblGrid = string.Empty;

                var nodeCount = treeNode.Nodes.Count;

                // The voucher type comes from attributes already mapped. The Comprobante
                // attributes are added while its parent, the file node, is processed, which is
                // before the recursion reaches cfdi:Conceptos. If no key matches, the default pair
                // yields null. The earliest matching entry wins, so entries left from a load not
                // followed by CleanDataMap come first.
                var tipoComprobante = _mapresult
                    .Where(p => p.Key.Contains("TipoDeComprobante"))
                    .FirstOrDefault().Value;

                var textNode = treeNode.Nodes[0].Text;

                var isGridRelacionado = false;

                // && binds tighter than ||. The children form a grid when the first two have
                // identical text (same name and both with or without attributes), or when the
                // first child's text contains any listed name. Only the first child is tested:
                // under cfdi:Impuestos, a first child cfdi:Traslados matches on "Traslado".
                if (nodeCount > 1 && textNode.Equals(treeNode.Nodes[0].NextNode.Text)
                    || textNode.Contains("Concepto")
                    || textNode.Contains("OtrosPagos")
                    || textNode.Contains("Percepcion")
                    || textNode.Contains("Deduccion")
                    || textNode.Contains("Incapacidad")
                    || textNode.Contains("HorasExtra")
                    || textNode.Contains("SeparacionIndemnizacion")
                    || textNode.Contains("EntidadSNCF")
                    || textNode.Contains("CompensacionesSaldosAFavor")
                    || textNode.Contains("OtroPago")
                    || textNode.Contains("DoctoRelacionado")
                    || textNode.Contains("CfdiRelacionados")
                    || textNode.Contains("CfdiRelacionado")
                    || textNode.Contains("ImpRetenidos")
                    || textNode.Contains("CfdiRetenRelacionados")
                    || textNode.Contains("InformacionGlobal")
                    || textNode.Contains("Traslado")
                    || textNode.Contains("Retencion"))
                {
                    var nodeGrid = treeNode.Nodes[0];
                    isGridRelacionado = true;

                    // The substring runs from the colon to the end, so "cfdi:Conceptos" gives
                    // ":Conceptos", and with no colon the whole text is used. For the file node,
                    // the first colon in the path text, if any, is the one found.
                    var idx = nodeGrid.Parent.Text.IndexOf(':');
                    if (idx < 0)
                    {
                        idx = 0;
                    }

                    var parentEndIdx = nodeGrid.Parent.Text.Length;
                    string tagParent = nodeGrid.Parent.Text.Substring(idx, parentEndIdx - idx);

                    var idy = nodeGrid.Text.IndexOf(':');
                    var endIdx = nodeGrid.Text.Length;
                    var tagChild = "";
                    try
                    {
                        if (idy < 0)
                        {
                            idy = 0;
                        }

                        tagChild = nodeGrid.Text.Substring(idy, endIdx - idy);
                    }
                    catch (Exception e)
                    {
                        Console.WriteLine(e.Message);
                    }

                    // Stripping everything but letters and digits removes the colon and the
                    // trailing space: ":Conceptos" and ":Concepto " give the label
                    // "Conceptos.Concepto".
                    lblGrid = Regex.Replace(tagParent, "[^0-9a-zA-Z]+", "") + "." +
                              Regex.Replace(tagChild, "[^0-9a-zA-Z]+", "");
                }

                // One-based position among all children, counted for every child whatever its
                // name, so grid rows are numbered in document order.
                var iRow = 0;
                // Recorrer Nodos del árbol
                foreach (TreeNode tn in treeNode.Nodes)
                {
                    iRow++;


                        // Recorrer la lista
                        foreach (var attribute in tn.Tag as List<Tuple<string, string>>)
                        {
                            // Same prefix stripping as the grid label, here applied to tn and its
                            // parent for every attribute.
                            var idx = tn.Parent.Text.IndexOf(':');
                            if (idx < 0)
                            {
                                idx = 0;
                            }

                            var parentEndIdx = tn.Parent.Text.Length;
                            string tagParent = tn.Parent.Text.Substring(idx, parentEndIdx - idx);

                            var idy = tn.Text.IndexOf(':');
                            if (idy < 0)
                            {
                                idy = 0;
                            }

                            var endIdx = tn.Text.Length;
                            string tagChild = tn.Text.Substring(idy, endIdx - idy);
                            // Example: Importe="100.00" on a cfdi:Concepto under cfdi:Conceptos
                            // gives the key "Conceptos.Concepto.Importe" with the value "100.00".
                            // Every sibling concept produces the same key again.
                            var mapkeyValue = new KeyValuePair<string, string>(
                                Regex.Replace(tagParent, "[^0-9a-zA-Z]+", "") + "." +
                                Regex.Replace(tagChild, "[^0-9a-zA-Z]+", "") + "." + attribute.Item1,
                                attribute.Item2);

                            // In a grid group every child's attributes become grid values tagged
                            // with iRow, so that rows can be told apart even though the keys
                            // repeat.
                            if (isGridRelacionado)
                            {
                                var dataGridValue = new DataMapGridValue
                                {
                                    Row = iRow, Key = mapkeyValue.Key, Value = mapkeyValue.Value
                                };

                                dataMapGrid.Add(dataGridValue);
                            }

                            // Every attribute goes into the flat map, whether or not it is also
                            // placed in a grid.
                            _mapresult.Add(mapkeyValue);
                        }
                        // Recursing after tn's own attributes are recorded makes the flat map a
                        // preorder listing: an element's attributes come before those of its
                        // descendants.
                        AddNodeRecursive(tn);
                }

                // A group whose children had no attributes is not registered as a grid.
                if (isGridRelacionado && dataMapGrid.Count > 0)
                {
                    _mapGrids.Add(
                        new KeyValuePair<string, List<DataMapGridValue>>(lblGrid, dataMapGrid));
                }

                // This runs after the children were walked, so by now the flat map also holds the
                // concepts' attributes. The exact match requires a cfdi:Conceptos element without
                // attributes.
                if (treeNode.Text.Equals("cfdi:Conceptos"))
                {
                    // Only the codes "I" and "E" build concepts; any other value, or null when no
                    // type was mapped, skips this step.
                    if (tipoComprobante == "I" || tipoComprobante == "E")
                    {
                        // A new instance keeps the concepts of an earlier cfdi:Conceptos node out
                        // of this file's list.
                        _conceptosDocsXML33 = new Factura33.Conceptos();
                        LoadListXML33Doc(treeNode);
                        // CleanDataMap does not empty this map, so entries stay across loads; a
                        // file loaded again replaces its entry.
                        _conceptosMap[FileName] = _conceptosDocsXML33;
                    }
                }
            }
        }

        /// <summary>
        /// Builds one Concepto for each child whose text contains "cfdi:Concepto", reading the
        /// attributes from the node's Tag; any attribute that is absent becomes an empty string.
        /// Taxes are read only from cfdi:Traslados and cfdi:Retenciones nodes under that concept's
        /// cfdi:Impuestos, and each of their children with a Tag becomes one entry. Results are
        /// appended to _conceptosDocsXML33, which the caller sets up before calling.
        /// </summary>
        private static void LoadListXML33Doc(TreeNode treeNode)
        {
            // Recorrer Nodos del árbol
            foreach (TreeNode tn in treeNode.Nodes)
            {
                // Contains rather than Equals matches the name whether or not attributes added a
                // trailing space.
                if (tn.Text.Contains("cfdi:Concepto") && tn.Tag != null)
                {
                    // Each lookup below takes the first attribute with that exact, case-sensitive
                    // name, or null when it is absent.
                    var listAttribute = tn.Tag as List<Tuple<string, string>>;
                    // Recorrer la lista
                    var claveProd = listAttribute
                        .Where(l => l.Item1.Equals("ClaveProdServ"))
                        .FirstOrDefault();
                    var noId = listAttribute
                        .Where(l => l.Item1.Equals("NoIdentificacion"))
                        .FirstOrDefault();
                    var cantidad = listAttribute.Where(l => l.Item1.Equals("Cantidad"))
                        .FirstOrDefault();
                    var claveUnidad = listAttribute.Where(l => l.Item1.Equals("ClaveUnidad"))
                        .FirstOrDefault();
                    var unidad = listAttribute.Where(l => l.Item1.Equals("Unidad"))
                        .FirstOrDefault();
                    var desc =
                        listAttribute.Where(l => l.Item1.Equals("Descripcion")).FirstOrDefault();
                    var valUnitario = listAttribute.Where(l => l.Item1.Equals("ValorUnitario"))
                        .FirstOrDefault();
                    var importe =
                        listAttribute.Where(l => l.Item1.Equals("Importe")).FirstOrDefault();
                    var descuento =
                        listAttribute.Where(l => l.Item1.Equals("Descuento")).FirstOrDefault();
                    var objetoImp =
                        listAttribute.Where(l => l.Item1.Equals("ObjetoImp")).FirstOrDefault();

                    // Every value is kept as the raw attribute string; no number is parsed or
                    // checked.
                    var concepto = new Factura33.Concepto
                    {
                        ClaveProdServ = claveProd == null ? "" : claveProd.Item2,
                        NoIdentificacion = noId == null ? "" : noId.Item2,
                        Cantidad = cantidad == null ? "" : cantidad.Item2,
                        ClaveUnidad = claveUnidad == null ? "" : claveUnidad.Item2,
                        Unidad = unidad == null ? "" : unidad.Item2,
                        Descripcion = desc == null ? "" : desc.Item2,
                        ValorUnitario = valUnitario == null ? "" : valUnitario.Item2,
                        Importe = importe == null ? "" : importe.Item2,
                        Descuento = descuento == null ? "" : descuento.Item2,
                        ObjetoImp = objetoImp == null ? "" : objetoImp.Item2
                    };

                    // Validar si tiene nodos
                    if (tn.Nodes.Count > 0)
                    {
                        foreach (TreeNode tnChild in tn.Nodes)
                        {
                            // Validar si el nodo es impuestos
                            if (tnChild.Text.Contains("cfdi:Impuestos"))
                            {
                                foreach (TreeNode tnImpuesto in tnChild.Nodes)
                                {
                                    // Validar si el nodo es Traslados
                                    if (tnImpuesto.Text.Contains("cfdi:Traslados"))
                                    {
                                        foreach (TreeNode tnTraslado in tnImpuesto.Nodes)
                                        {
                                            if (tnTraslado.Tag != null)
                                            {
                                                var listTraslado = tnTraslado.Tag as List<Tuple<string, string>>;
                                                // The same five attribute names are read for
                                                // transferred and withheld taxes, each defaulting to
                                                // an empty string.
                                                var @base = listTraslado
                                                    .Where(l => l.Item1.Equals("Base"))
                                                    .FirstOrDefault();
                                                var impuesto = listTraslado
                                                    .Where(l => l.Item1.Equals("Impuesto"))
                                                    .FirstOrDefault();
                                                var tipoFactor = listTraslado
                                                    .Where(l => l.Item1.Equals("TipoFactor"))
                                                    .FirstOrDefault();
                                                var tasaOCuota = listTraslado
                                                    .Where(l => l.Item1.Equals("TasaOCuota"))
                                                    .FirstOrDefault();
                                                var importeTraslado = listTraslado
                                                    .Where(l => l.Item1.Equals("Importe"))
                                                    .FirstOrDefault();

                                                var traslado = new Factura33.Translado
                                                {
                                                    Base = @base == null ? "" : @base.Item2,
                                                    Impuesto = impuesto == null ? "" : impuesto.Item2,
                                                    TipoFactor =
                                                        tipoFactor == null ? "" : tipoFactor.Item2,
                                                    TasaOCuota =
                                                        tasaOCuota == null ? "" : tasaOCuota.Item2,
                                                    Importe = importeTraslado == null
                                                        ? ""
                                                        : importeTraslado.Item2
                                                };

                                                // Taxes are added in document order, one per child
                                                // node of cfdi:Traslados.
                                                concepto.LTranslados.Add(traslado);
                                            }
                                        }
                                    }

                                    // Validar si el nodo es Retenciones
                                    if (tnImpuesto.Text.Contains("cfdi:Retenciones"))
                                    {
                                        foreach (TreeNode tnRetencion in tnImpuesto.Nodes)
                                        {
                                            if (tnRetencion.Tag != null)
                                            {
                                                var listRetencion =  tnRetencion.Tag as List<Tuple<string,string>>;
                                                
                                                var @base = listRetencion
                                                    .Where(l => l.Item1.Equals("Base"))
                                                    .FirstOrDefault();
                                                var impuesto = listRetencion
                                                    .Where(l => l.Item1.Equals("Impuesto"))
                                                    .FirstOrDefault();
                                                var tipoFactor = listRetencion
                                                    .Where(l => l.Item1.Equals("TipoFactor"))
                                                    .FirstOrDefault();
                                                var tasaOCuota = listRetencion
                                                    .Where(l => l.Item1.Equals("TasaOCuota"))
                                                    .FirstOrDefault();
                                                var importeRetencion = listRetencion
                                                    .Where(l => l.Item1.Equals("Importe"))
                                                    .FirstOrDefault();

                                                var retencion = new Factura33.RetencionesConcepto
                                                {
                                                    Base = @base == null ? "" : @base.Item2,
                                                    Impuesto = impuesto == null ? "" : impuesto.Item2,
                                                    TipoFactor =
                                                        tipoFactor == null ? "" : tipoFactor.Item2,
                                                    TasaOCuota =
                                                        tasaOCuota == null ? "" : tasaOCuota.Item2,
                                                    Importe = importeRetencion == null
                                                        ? ""
                                                        : importeRetencion.Item2
                                                };

                                                concepto.LRetenciones.Add(retencion);
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }

                    // The concept is appended only after its taxes were collected, so it is
                    // complete when added.
                    _conceptosDocsXML33.LConceptos.Add(concepto);
                }
            }
        }

        /// <summary>
        ///     Carga del documento XML
        /// </summary>
        /// <param name="treeView">TreeView</param>
        /// <param name="fileName">Nombre del archivo.</param>
        public static void LoadXmlFileInTreeView(TreeView treeView, string fileName)
        {
            
            // Builds the same node structure as the one-argument overload, but into the caller's
            // TreeView. It sets no FileName and builds no map. The view is not cleared, so each
            // call adds another top node named by the path.
            XmlTextReader reader = null;

            try
            {
                treeView.BeginUpdate();
                reader = new XmlTextReader(fileName);
                reader.XmlResolver = null;

                var tn = new TreeNode(fileName);
                treeView.Nodes.Add(tn);

                while (reader.Read())
                {
                    List<Tuple<string, string>> attributes = new List<Tuple<string, string>>();

                    TreeNode tnChild = null;

                    if (reader.NodeType == XmlNodeType.Element)
                    {
                        bool isEmptyElement = reader.IsEmptyElement;
                        StringBuilder sb = new StringBuilder();
                        sb.Append(reader.Name);

                        int countAtributes = reader.AttributeCount;
                        if (countAtributes > 0)
                        {
                            sb.Append(" ");

                            for (int innerAtt = 0; innerAtt < countAtributes; innerAtt++)
                            {
                                reader.MoveToAttribute(innerAtt);
                                attributes.Add(new Tuple<string, string>(reader.Name, reader.Value));
                            }
                        }

                        // As above, a self-closing element becomes a leaf because no EndElement
                        // will move tn back up.
                        if (isEmptyElement)
                        {
                            tnChild = new TreeNode(sb.ToString());
                            tnChild.Tag = attributes;
                            tn.Nodes.Add(tnChild);
                        }
                        else
                        {
                            tnChild = new TreeNode(sb.ToString());
                            tnChild.Tag = attributes;
                            if (tn == null)
                            {
                                tn = new TreeNode();
                            }

                            tn.Nodes.Add(tnChild);
                            tn = tn.Nodes[tn.Nodes.Count - 1];
                        }
                    }
                    else if (reader.NodeType == XmlNodeType.EndElement)
                    {
                        tn = tn.Parent;
                    }
                    else if (reader.NodeType == XmlNodeType.XmlDeclaration)
                    {
                    }
                    else if (reader.NodeType == XmlNodeType.None)
                    {
                        // Returns early; the finally block still resumes drawing and closes the
                        // reader.
                        return;
                    }
                    else if (reader.NodeType == XmlNodeType.Text)
                    {
                        // The enclosing element's tooltip keeps the last text piece read inside
                        // it.
                        tn.ToolTipText = reader.Value;
                    }
                }
            }
            finally
            {
                treeView.EndUpdate();
                reader.Close();
            }
        }
    }
}
