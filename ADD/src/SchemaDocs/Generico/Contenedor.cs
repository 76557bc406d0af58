/*
 * Turns a SchemaConfig layout description into nested Windows Forms controls and fills them with
 * text taken from a parsed document. ConfigureVContainers sizes a main TableLayoutPanel with one
 * percent-height row per uniquely ordered vertical container and places an empty panel named "VC"
 * plus the ID in each row. ConfigureHContainers splits such a vertical container into bordered
 * columns of labelled controls taken from an attribute map. CreateVContainer builds the full panel
 * for one Orden value: plain fields become stacked UCDatos label/value controls, and horizontal
 * containers whose Tipo contains "grid" become read-only DataGridViews filled by separate branches
 * for concepts, payments, payroll items and related CFDIs. The private helpers resolve metadata
 * names, concatenated suffixes, chained arithmetic and date, time or currency formatting, and the
 * class holds only constants, so nothing is carried from one call to the next.
 */
using ADD.SchemaDocs.Config;
using ADD.SchemaDocs.Format;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;

namespace ADD.SchemaDocs.Generico
{
    /// <summary>
    /// Static holder of layout builders; each public method either returns newly created controls
    /// or adds new ones to a table it is given, and none of them removes or reuses existing
    /// controls.
    /// </summary>
    public static class Contenedor
    {
        #region Constantes

        /// <summary>
        /// Marker text compared with a case-sensitive substring test: a field label containing it
        /// is left out of the total used for row heights, and a vertical-container title containing
        /// it makes the side-by-side layout skip that block.
        /// </summary>
        private const string _removeLines = "vacío";

        /// <summary>
        /// Height in pixels of one field row. Panel heights are multiples of it: the field count
        /// plus two in the field layouts, and the row count from the grid type in the grid layout.
        /// </summary>
        private const int _textboxInitialSize = 19;
        /// <summary>
        /// Taller row height, used only when the document type is Factura40_Nomina12 and the
        /// container title is "Empleado".
        /// </summary>
        private const int _textboxInitialSizeNom40 = 21;
        /// <summary>
        /// Three spaces put in front of every vertical-container title text, in both the
        /// side-by-side and the single-container layouts.
        /// </summary>
        private const string _textIdent = "   ";

        #endregion Constantes

        #region Contenedores
        /// <summary>
        /// Builds the main table with one percent-height row per vertical container whose Orden is
        /// unique. Containers that share an Orden are skipped here, and are laid out together by
        /// CreateVContainer.
        /// </summary>
        public static void ConfigureVContainers(out TableLayoutPanel contenedorPrincipal, SchemaConfig schemaConfig)
        {
            // Created empty and handed back through the out parameter even when no container
            // qualifies; rows are added one at a time in the loop below, and no column style is
            // ever added to it.
            contenedorPrincipal = new TableLayoutPanel();

            // Orden values used by more than one container.
            List<int> res = schemaConfig.VContenedor.GroupBy(c => c.Orden).Where(grp => grp.Count() > 1).Select(grp => grp.Key).ToList();

            // Fields whose label contains the marker text do not count towards the height.
            float totalElementos = schemaConfig.Datos.Where(t => t.Label.Contains(_removeLines) == false).Count();

            // For each vertical container, the largest field count among its horizontal children;
            // this sets its share of the height.
            var maxFilasVContenedor = (from cont in schemaConfig.Datos
                                                              .GroupBy(c => c.PadreId)
                                                              .Select(grp => new { Key = grp.Key, Datos = grp.Count() })
                                                              .ToList()
                                                              join hcon in schemaConfig.HContenedor on cont.Key equals hcon.ID
                                                              select new { PadreID = hcon.PadreID, Datos = cont.Datos }
                              into f
                                                              group f by f.PadreID into g
                                                              select new { Id = g.Key, Rows = g.Max(r => r.Datos) });

            // Receives each new row index from AddTableRow; it is overwritten for every qualifying
            // container rather than counted here.
            int row = 0;

            // Walks VContenedor in configuration order, which is the same order the row-index
            // overload filters and indexes, so row numbers and containers stay paired.
            foreach (SchemaVContenedores item in schemaConfig.VContenedor)
            {
                // For Orden values 1, 2, 2 and 3, res holds 2; the containers with 1 and 3 get
                // rows 0 and 1, and both containers with 2 get no row here.
                if (!res.Contains(item.Orden))
                {
                    // FirstOrDefault is null for a container that has no horizontal children with
                    // fields, so .Rows would throw; every container here needs at least one.
                    float totalElementosGrupo = maxFilasVContenedor.Where(o => o.Id == item.ID).FirstOrDefault().Rows;
                    // With 30 counted fields and a largest horizontal child of 12 fields, the row
                    // is styled at 40 percent. The values are not normalised, so the shares of all
                    // rows need not add up to 100.
                    row = AddTableRow(contenedorPrincipal, totalElementos, totalElementosGrupo);
                    // The row index returned by AddTableRow picks this container again: it is the
                    // row-th of the containers whose Orden is unique.
                    ConfigureVContainers(contenedorPrincipal, row, schemaConfig);
                }
            }
        }

        /// <summary>
        /// Builds a one-row table for the vertical container named vContainer, such as "VC3": one
        /// bordered column per horizontal child whose PadreID matches, each holding the UCDatos
        /// controls from mapControls whose Container equals that column's panel name. Only labels
        /// and names are set here; no values are filled in.
        /// </summary>
        public static TableLayoutPanel ConfigureHContainers(SchemaConfig schemaConfig, string vContainer, List<AttributeMap> mapControls)
        {
            TableLayoutPanel subcontenedor = new TableLayoutPanel();
            subcontenedor.Dock = DockStyle.Fill;
            // Single borders draw a line around every cell, so each horizontal column shows as a
            // framed box.
            subcontenedor.CellBorderStyle = TableLayoutPanelCellBorderStyle.Single;

            // Container names are "VC" plus the ID, so stripping "VC" gives the parent ID used for
            // matching.
            string idContainer = vContainer.Replace("VC", string.Empty);

            // Counted with the same filter as the loop below, so ColumnCount equals the number of
            // panels placed. PadreID is compared as text: idContainer "3" matches a PadreID of 3,
            // while a name with leading zeros such as "VC03" matches nothing.
            int colCount = schemaConfig.HContenedor.Where(p => p.PadreID.ToString() == idContainer)
                .Count();

            // Set before the column styles are added; AddTableCol adds styles only and leaves the
            // count alone.
            subcontenedor.ColumnCount = colCount;

            // Column cursor captured by the lambda; it follows the filtered order of HContenedor,
            // so the n-th matching child goes to column n.
            int currentCol = 0;

            schemaConfig.HContenedor.Where(p => p.PadreID.ToString() == idContainer)
                .ToList()
                .ForEach(x =>
            {
                // Width share is Tamano as a percent; children of 40 and 60 split the width 40/60.
                // The returned style index is not used for placement; currentCol is.
                int col = AddTableCol(subcontenedor, x.Tamano);

                // For vertical "VC3" and horizontal ID 7 the name is "VC3_HC7"; a map entry must
                // carry exactly this string in Container to land in this column.
                UCContenedor panel = new UCContenedor()
                {
                    Name = String.Format("{0}_HC{1}", vContainer, x.ID),
                    Dock = DockStyle.Fill,
                };

                // Added in descending Orden so that, docked Top, the lowest Orden ends up at the
                // top.
                mapControls.Where(p => p.Container == panel.Name)
                    .OrderByDescending(o => o.Orden)
                    .ToList()
                    .ForEach(c =>
                {
                    // Label text and control name come straight from the map entry; Valor is not
                    // set, so each control starts without a value.
                    UCDatos datos = new UCDatos
                    {
                        Dock = DockStyle.Top,
                        Etiqueta = c.Etiqueta,
                        Name = c.ControlName,
                    };
                    panel.Controls.Add(datos);
                });

                // All panels go in row 0, one column for each horizontal container.
                subcontenedor.Controls.Add(panel, currentCol, 0);
                // Advanced once per child, after its panel is placed.
                currentCol++;
            });

            // Returned without a parent; the caller decides where the table goes.
            return subcontenedor;
        }

        /// <summary>
        /// Places an empty fill-docked panel named "VC" plus the container ID into column 0 of the
        /// given row. That name has the form ConfigureHContainers takes as vContainer, where "VC"
        /// is stripped again to recover the parent ID.
        /// </summary>
        public static void ConfigureVContainers(TableLayoutPanel contenedor, int rowIndex, SchemaConfig schemaConfig)
        {
            // The container for a row is the rowIndex-th of those whose Orden is unique, in the order
            // the rows were added; containers that share an Orden take no row.
            SchemaVContenedores vcont = schemaConfig.VContenedor.Where(o => schemaConfig.VContenedor.Count(c => c.Orden == o.Orden) == 1).ElementAt(rowIndex);
            Panel panel = new Panel()
            {
                Name = "VC" + vcont.ID,
                Dock = DockStyle.Fill,
            };

            // Column 0 is the only column used in the main table; rowIndex must be the row just
            // added so the panel sits in the row whose percent style was computed for it.
            contenedor.Controls.Add(panel, 0, rowIndex);
        }

        /// <summary>
        /// Appends one percent-height row whose share is totGroupElements out of totElements and
        /// returns its zero-based index; on a new table the first call returns 0 and the next
        /// returns 1.
        /// </summary>
        private static int AddTableRow(TableLayoutPanel contenedor, float totElements, float totGroupElements)
        {
            // Row share in percent, rounded to two places; 6 of 40 fields gives 15.00. The string
            // round trip uses the current culture, both in writing and in parsing.
            float percentage = float.Parse(Math.Round(totGroupElements / totElements * 100, 2).ToString());
            // RowCount++ returns the old count, which becomes the index of the new row.
            int row = contenedor.RowCount++;
            // Percent rows share the space left after absolute and auto-sized rows in proportion
            // to these values.
            RowStyle rs = new RowStyle(SizeType.Percent, percentage);
            contenedor.RowStyles.Add(rs);
            return row;
        }

        /// <summary>
        /// Full-height variant: appends one row at 100 percent and returns its index, computed the
        /// same way as in the weighted overload.
        /// </summary>
        private static int AddTableRow(TableLayoutPanel contenedor)
        {
            int row = contenedor.RowCount++;
            RowStyle rs = new RowStyle(SizeType.Percent, 100);
            contenedor.RowStyles.Add(rs);
            return row;
        }

        /// <summary>
        /// Adds a style only; the row count stays as it is and the given index is returned.
        /// </summary>
        private static int AddTableRow(TableLayoutPanel contenedor, int rowIndex)
        {
            // Only a style is appended, so RowStyles can end up with more entries than RowCount.
            RowStyle rs = new RowStyle(SizeType.Percent, 100);
            contenedor.RowStyles.Add(rs);
            return rowIndex;
        }

        /// <summary>
        /// withCol is read as a percent share of the table width.
        /// </summary>
        private static int AddTableCol(TableLayoutPanel contenedor, float withCol)
        {
            // Adds a column style only; the caller sets the column count. The new style's index is
            // returned.
            ColumnStyle cs = new ColumnStyle(SizeType.Percent, withCol);
            // ColumnStyles.Add returns the position of the new style, which is the style count
            // minus one after the call.
            return contenedor.ColumnStyles.Add(cs);
        }

        /// <summary>
        /// Builds the panel for one Orden value. Several vertical containers with that Orden become
        /// side-by-side columns; a single container whose children include a grid type becomes a
        /// row of DataGridViews; otherwise its fields become stacked label/value controls, in one
        /// panel for a single horizontal child and in a column table for several. values holds
        /// dotted attribute paths with their text, dataGrid holds repeated rows keyed by group, and
        /// metadatos and conceptosXML33 are optional further sources.
        /// </summary>
        public static Panel CreateVContainer(int containerOrder, SchemaConfig schemaConfig, List<KeyValuePair<string, string>> values, List<KeyValuePair<string, List<ADD.DocsViewer.XmlData.DataMapGridValue>>> dataGrid, string docType = "", Metadatos metadatos = null, ADD.DocsViewer.XmlData.Factura33.Conceptos conceptosXML33 = null)
        {
            // All vertical containers with this Orden, in configuration order; their count selects
            // the side-by-side layout or the single-container layout below.
            List<SchemaVContenedores> schemaVContenedor = schemaConfig.VContenedor.Where(o => o.Orden == containerOrder).ToList();
            //Títulos
            string tituloDocumento = string.Empty;

            // Docked Top so that successive containers stack. Its height is set in the
            // single-container branches; the side-by-side branch leaves it at the Panel default.
            Panel panelResult = new Panel()
            {
                BackColor = Color.Transparent,
                BorderStyle = BorderStyle.None,
                Dock = DockStyle.Top,
                Margin = new Padding(0)
            };

            // Several vertical containers that share one Orden are laid out side by side as
            // columns of a single row.
            if (schemaVContenedor.Count > 1)
            {
                // Outer table of the side-by-side layout: one row, and one column style per
                // vertical container, added even for a block that is later skipped for the marker
                // title.
                TableLayoutPanel tlp = new TableLayoutPanel();
                tlp.Name = $"ContenedorPanel_{containerOrder}";
                tlp.BackColor = Color.Transparent;
                tlp.Dock = DockStyle.Fill;
                tlp.CellBorderStyle = TableLayoutPanelCellBorderStyle.None;
                tlp.RowCount = 1;
                tlp.ColumnCount = schemaVContenedor.Count;
                tlp.Margin = new Padding(0);

                // Advances only when a block is placed, so after a skipped block the next panel
                // moves into the skipped block's column index and takes its width.
                int currentCol = 0;

                schemaVContenedor.ForEach(s =>
                {
                    // Column width is this vertical container's Tamano as a percent of the table.
                    ColumnStyle cs = new ColumnStyle(SizeType.Percent, s.Tamano);
                    tlp.ColumnStyles.Add(cs);

                    Panel panel = new Panel()
                    {
                        BackColor = Color.Transparent,
                        BorderStyle = BorderStyle.None,
                        Dock = DockStyle.Fill,
                        Margin = new Padding(0)
                    };

                    // A title containing the marker text means the block has no title and no
                    // content; its panel is never added, so the layout skips it.
                    if (s.Titulo.Contains(_removeLines) == false)
                    {
                        tituloDocumento = s.Titulo;
                        // The styled title box is placed above the column's fields when Etiqueta
                        // says so.
                        TextBox txtTitulo = StyleControlManager.ApplyStyleTextBox(new TextBox()
                        {
                            BorderStyle = BorderStyle.None,
                            Text = _textIdent + s.Titulo,
                            Dock = DockStyle.Top,
                            Margin = new Padding(0),
                            ReadOnly = true
                        }, s.Estilo);

                        // Children are matched on the container's ID, as in the single-container
                        // branch, so each column shows its own fields.
                        var hContenedores = schemaConfig.HContenedor.Where(p => p.PadreID == s.ID).ToList();
                        // Grid-type children are not drawn in this layout: when any child's Tipo
                        // contains "grid", no inner table is built and the column shows at most
                        // the title. Tipo must not be null.
                        if (!hContenedores.Where(g => g.Tipo.Contains("grid")).Any())
                        {
                            TableLayoutPanel tlpsub = new TableLayoutPanel();
                            tlpsub.BackColor = Color.Transparent;
                            tlpsub.Dock = DockStyle.Fill;
                            tlpsub.CellBorderStyle = TableLayoutPanelCellBorderStyle.None;
                            tlpsub.Margin = new Padding(0);
                            tlpsub.RowCount = 1;
                            // One column per horizontal child of this block; each child's panel
                            // goes into its own column below.
                            tlpsub.ColumnCount = hContenedores.Count;

                            // Advanced by the post-increment in the Add call, so the first child
                            // goes to column 0.
                            int subCurrentCol = 0;

                            hContenedores.ForEach(f =>
                            {
                                ColumnStyle cs2 = new ColumnStyle(SizeType.Percent, f.Tamano);
                                tlpsub.ColumnStyles.Add(cs2);

                                Panel subPanel = new Panel()
                                {
                                    BackColor = Color.Transparent,
                                    BorderStyle = BorderStyle.None,
                                    Dock = DockStyle.Fill,
                                    Margin = new Padding(0)
                                };

                                int controlOrder = 1;
                                // The Select runs once per field during ToList, so controlOrder
                                // numbers the fields 1, 2, 3 in configuration order; sorting by
                                // that number descending then reverses them.
                                var orderControls = schemaConfig.Datos.Where(r => r.PadreId == f.ID).Select(e => new
                                {
                                    e.PadreId,
                                    e.Label,
                                    e.Atributo,
                                    e.AgrupadorEtiqueta,
                                    e.Repetible,
                                    e.Etiqueta,
                                    e.Visible,
                                    e.Procesa,
                                    e.Estilo,
                                    e.Concatena,
                                    e.ClaveValor,
                                    e.Key,
                                    e.Format,
                                    e.Operacion,
                                    Orden = controlOrder++
                                }).ToList().OrderByDescending(o => o.Orden).ToList();

                                // Height is one textbox height per field plus two extra rows for
                                // the title and spacing; with 5 fields and a height of 19 the
                                // panel is 19 * 7 = 133 pixels.
                                subPanel.Height = _textboxInitialSize * (orderControls.Count + 2);

                                // Sorting again by descending Orden leaves the order unchanged.
                                // Because the last field is added first, the first configured
                                // field is added last and, docked Top, ends up at the top.
                                orderControls.OrderByDescending(o => o.Orden).ToList()
                                    .ForEach(n =>
                                    {
                                        // Stays empty for fields with no source, for XML fields
                                        // whose path finds nothing, and for non-XML fields when no
                                        // metadata was passed.
                                        string value = string.Empty;
                                        // Key must not be null for a field with an Atributo, since
                                        // Equals is called on it; only Key "xml" reads from
                                        // values.
                                        if (string.IsNullOrEmpty(n.Atributo) == false && n.Key.Equals("xml"))
                                        {
                                            string[] valorCampo = n.Atributo.Split('.');
                                            // Only the last two segments are searched;
                                            // "Comprobante.Emisor.Rfc" gives "Emisor.Rfc". The
                                            // path needs at least two segments, or the index -1
                                            // throws.
                                            string find = valorCampo[valorCampo.Length - 2] + "." + valorCampo[valorCampo.Length - 1];
                                            // Contains is a substring test, so the first pair in
                                            // values whose key holds the text anywhere supplies
                                            // the value.
                                            var valores = values.Where(v => v.Key.Contains(find));
                                            if (valores.Any())
                                            {
                                                value = valores.FirstOrDefault().Value;
                                                // Operacion must not be null; an empty list leaves
                                                // the value unchanged.
                                                if (n.Operacion.Any())
                                                {
                                                    // The XML text is the first operand; the numeric
                                                    // result is turned back into text with
                                                    // double.ToString in the current culture before any
                                                    // Format is applied.
                                                    value = getValorOperacion(value, n.Operacion, values, metadatos).ToString();
                                                }

                                                if (string.IsNullOrEmpty(n.Format) == false)
                                                {
                                                    // Formatting runs after the operation, so a "moneda"
                                                    // field shows the computed amount in currency form.
                                                    value = formatValue(n.Format, value);
                                                }
                                            }

                                            if (string.IsNullOrEmpty(n.Procesa) == false)
                                            {
                                                // The catalog description is appended even when no
                                                // XML value was found, giving " " plus whatever the
                                                // lookup returns for an empty key.
                                                value = value + " " + ADD.DTO.CatalogoDocs.CatalogDataManager.GetData(n.Procesa, value);
                                            }
                                        }
                                        else if (metadatos != null)
                                        {
                                            // Non-XML fields come from metadata only when metadata
                                            // was passed; otherwise they stay empty.
                                            value = getValorMetadata(n.Atributo, metadatos);
                                        }

                                        // The name joins the vertical parent ID of the horizontal
                                        // container and the label without colons; label "RFC:"
                                        // under parent 4 gives "Ctrl_4_RFC". Two fields with the
                                        // same label in one vertical container get the same name.
                                        UCDatos datos = new UCDatos
                                        {
                                            Name = string.Format("Ctrl_{0}_{1}", f.PadreID, n.Label.Replace(":", string.Empty)),
                                            Etiqueta = n.Label,
                                            Visible = n.Visible,
                                            Dock = DockStyle.Top,
                                            BorderStyle = BorderStyle.None,
                                            BackColor = Color.Transparent,
                                            Valor = value,
                                            Margin = new Padding(0)
                                        };

                                        // The boxes returned by StyleControlManager replace the
                                        // control's own label and value boxes, styled with the
                                        // field's Estilo.
                                        datos.txtEtiqueta = StyleControlManager.ApplyStyleTextBox(datos.txtEtiqueta, n.Estilo);
                                        datos.txtValor = StyleControlManager.ApplyStyleTextBox(datos.txtValor, n.Estilo);

                                        // Applied once per field with the horizontal container's
                                        // Estilo; a child with no fields leaves its panel
                                        // unstyled.
                                        subPanel = StyleControlManager.ApplyStylePanel(subPanel, f.Estilo);

                                        // Format must not be null here, since Equals is called on
                                        // it directly.
                                        if (n.Format.Equals("moneda"))
                                        {
                                            // Currency values are right-aligned so amounts line up
                                            // at the right edge of the value box.
                                            datos.txtValor.TextAlign = HorizontalAlignment.Right;
                                            Console.WriteLine(datos.txtValor.Width);
                                        }
                                        subPanel.Controls.Add(datos);
                                    });

                                // The inner table takes the vertical container's style, applied
                                // again for every horizontal child.
                                tlpsub = StyleControlManager.ApplyStyleContainer(tlpsub, s.Estilo);

                                tlpsub.Controls.Add(subPanel, subCurrentCol++, 1);
                            });

                            // The inner table fills the block's panel; the title, when shown, is
                            // added after it and so docks above.
                            panel.Controls.Add(tlpsub);
                        }

                        // Etiqueta is text compared with "true" after lowering its case, so "True"
                        // and "TRUE" also show the title. It must not be null.
                        if (s.Etiqueta.ToLower().Equals("true"))
                        {
                            panel.Controls.Add(txtTitulo);
                        }

                        tlp = StyleControlManager.ApplyStyleContainer(tlp, s.Estilo);

                        // Placed at the current column in row 1 of the outer table; only blocks
                        // without the marker title reach this point.
                        tlp.Controls.Add(panel, currentCol, 1);
                        currentCol++;
                    }
                });
                // The outer table is the only child of the result panel in this layout.
                panelResult.Controls.Add(tlp);
            }
            else
            {
                // Exactly one container is expected; if no container has this Orden, the index
                // throws.
                SchemaVContenedores config = schemaVContenedor[0];
                //TITULO DEL DOCUMENTO
                TextBox txtTitulo = new TextBox
                {
                    BorderStyle = BorderStyle.None,
                    Text = _textIdent + config.Titulo,
                    Dock = DockStyle.Top,
                    Margin = new Padding(0),
                    ReadOnly = true
                };
                // Kept for the generic grid fill, which lets a CFDI container titled "Conceptos"
                // be filled from the grid data.
                tituloDocumento = config.Titulo;
                txtTitulo = StyleControlManager.ApplyStyleTextBox(txtTitulo, config.Estilo);

                // Children of this vertical container in configuration order; that order sets the
                // grid columns or field columns below.
                var hContenedores = schemaConfig.HContenedor.Where(c => c.PadreID == config.ID).ToList();

                // If any child is a grid type, every child goes through the grid path, so each one
                // needs a Tipo with a row count after a bar.
                if (hContenedores.Where(g => g.Tipo.Contains("grid")).Any())
                {
                    TableLayoutPanel tlp = new TableLayoutPanel();
                    tlp.Name = $"ContenedorPanel_{containerOrder}";
                    tlp.Dock = DockStyle.Fill;
                    tlp.BackColor = Color.Transparent;
                    tlp.CellBorderStyle = TableLayoutPanelCellBorderStyle.None;
                    tlp.RowCount = 1;
                    tlp.ColumnCount = hContenedores.Count;
                    tlp.Margin = new Padding(0);

                    int rows = 0;
                    int currentCol = 0;
                    // Declared outside the loop and replaced for each child; after the loop it
                    // refers to the last child's panel.
                    Panel subPanel = null;

                    // Cleared once the concept rows have been built from the typed 3.3 object, so
                    // the generic fill further down does not add the same concepts a second time.
                    var buscaConcepto = true;

                    // Each horizontal child becomes one grid in its own column of the shared
                    // table, in configuration order.
                    hContenedores.ForEach(c =>
                    {
                        // The grid type must read "name|rows"; if the part after the bar is
                        // missing or not an integer, int.Parse throws and the whole container
                        // fails to build.
                        string[] dataContainer = c.Tipo.Split('|');
                        rows = int.Parse(dataContainer[1]);

                        // Read-only with single full-row selection and no row headers, so the grid
                        // only displays values.
                        DataGridView cgrid = new DataGridView()
                        {
                            Name = "GridControl" + c.ID,
                            Dock = DockStyle.Fill,
                            ReadOnly = true,
                            RowHeadersVisible = false,
                            Margin = new Padding(0),
                            EnableHeadersVisualStyles = false,
                            SelectionMode = DataGridViewSelectionMode.FullRowSelect,
                            MultiSelect = false
                        };

                        // The grid's column width in the outer table is the child's Tamano as a
                        // percent.
                        ColumnStyle cs2 = new ColumnStyle(SizeType.Percent, c.Tamano);
                        tlp.ColumnStyles.Add(cs2);

                        // Named with the Orden and child ID, such as "ContenedorPanelGrid_5_12"
                        // for Orden 5 and child 12.
                        subPanel = new Panel()
                        {
                            Name = $"ContenedorPanelGrid_{containerOrder}_{c.ID}",
                            BackColor = Color.Transparent,
                            BorderStyle = BorderStyle.None,
                            Dock = DockStyle.Fill,
                            Margin = new Padding(0)
                        };

                        // A grid container needs at least one configured attribute: atributos[0]
                        // is read for the header style and the first dictionary key is split to
                        // build the lookup path.
                        var atributos = schemaConfig.Datos.Where(r => r.PadreId == c.ID).OrderBy(o => o.Order).ToList();
                        // The first attribute by Order sets the header style for every column of
                        // this grid.
                        cgrid.ColumnHeadersDefaultCellStyle = StyleControlManager.ApplyStyleGridColumn(atributos[0].Estilo);

                        cgrid.BackgroundColor = Color.White;

                        // Each fill branch below walks atribs once per row and adds cells in its
                        // enumeration order, which has to match the order of the Columns.Add calls
                        // for cells to sit under the right headers.
                        Dictionary<string, string> atribs = new Dictionary<string, string>();

                        // Columns are added in attribute Order, one per configured field of this
                        // grid.
                        atributos.ForEach(f =>
                        {
                            DataGridViewColumn dcol = new DataGridViewColumn();

                            // A positive Tamano becomes the column's FillWeight; zero or less
                            // switches the column to Fill sizing instead.
                            if (f.Tamano > 0)
                            {
                                dcol.FillWeight = f.Tamano;
                            }
                            else
                            {
                                dcol.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
                            }

                            // Format must not be null. "C2" formats numeric cell values in the
                            // current culture; the fill branches pass strings that formatValue has
                            // already formatted.
                            if (f.Format.Equals("moneda"))
                            {
                                DataGridViewCellStyle cellStyle = new DataGridViewCellStyle();
                                cellStyle.Alignment = DataGridViewContentAlignment.MiddleRight;
                                cellStyle.Format = "C2";
                                dcol.DefaultCellStyle = cellStyle;
                            }

                            // Everything but ASCII letters and digits is removed from the label;
                            // "Valor unitario:" under parent 5 gives "Ctrl_5_Valorunitario".
                            dcol.Name = "Ctrl_" + f.PadreId + "_" + System.Text.RegularExpressions.Regex.Replace(f.Label, "[^0-9a-zA-Z]+", "");
                            dcol.HeaderText = f.Label;
                            string[] scol = f.Atributo.Split('.');
                            // Tag keeps the last path segment;
                            // "Comprobante.Conceptos.Concepto.Importe" stores "Importe".
                            dcol.Tag = scol[scol.Length - 1];
                            // A plain DataGridViewColumn needs a cell template before it can be
                            // added to the grid.
                            dcol.CellTemplate = new DataGridViewTextBoxCell();

                            cgrid.Columns.Add(dcol);

                            // Each attribute path must be unique within one grid, since a
                            // duplicate key makes Dictionary.Add throw. The value packs the
                            // catalog name and the format as "catalog@format"; for example
                            // "c_Moneda@" has no format and "@moneda" has no catalog.
                            atribs.Add(f.Atributo, f.Procesa + "@" + f.Format);
                        });

                        List<string> celdas = new List<string>();

                        // The grid's data group is taken from the third- and second-to-last
                        // segments of the first attribute path;
                        // "Comprobante.Conceptos.Concepto.Importe" gives "Conceptos.Concepto". The
                        // path needs at least three segments.
                        string[] key = atribs.Keys.FirstOrDefault().Split('.');
                        string find = key[key.Length - 3] + "." + key[key.Length - 2];
                        // Contains is a substring match, so a key that only contains find as part
                        // of a longer name also matches.
                        var gridValues = dataGrid.Where(p => p.Key.Contains(find));

                        // Cells of the row being built; each branch fills it, writes it with
                        // Rows.Add and clears it for the next row.
                        List<string> valoresDoc = new List<string>();

                        // Severance rows are stored inside the Percepciones.Percepcion entry
                        // rather than under their own key, so they are taken from there and
                        // grouped by row number.
                        if (docType.Equals("CFDI") && find.Equals("Percepciones.SeparacionIndemnizacion"))
                        {
                            // Matched by exact key, unlike the substring lookups elsewhere, and
                            // only the first such group is read.
                            var arrPercepciones = dataGrid.Where(p => p.Key.Equals("Percepciones.Percepcion"));
                            if (arrPercepciones.Any())
                            {
                                KeyValuePair<string, List<ADD.DocsViewer.XmlData.DataMapGridValue>> grupoDatos = arrPercepciones.First();
                                // Entries whose key contains Percepciones.SeparacionIndemnizacion
                                // are grouped by Row; each group becomes one grid row.
                                foreach (var item in grupoDatos.Value.Where(p => p.Key.Contains("Percepciones.SeparacionIndemnizacion")).GroupBy(g => g.Row))
                                {
                                    grupoDatos = arrPercepciones.First();
                                    // All entries with that Row number are taken from the whole
                                    // group, not only the severance ones, so the lookup below can
                                    // see any field of that row.
                                    var dataRow = grupoDatos.Value.Where(u => u.Row == item.Key);

                                    foreach (KeyValuePair<string, string> atr in atribs)
                                    {
                                        List<string> key2 = atr.Key.Split('.').ToList();
                                        string findValor = key2.Last();
                                        // Matched on the last path segment alone, as a substring,
                                        // and the first hit in row order is used.
                                        var values2 = dataRow.Where(l => l.Key.Contains(findValor));
                                        if (values2.Any())
                                        {
                                            string value = values2.First().Value;
                                            // Index 1 always exists because the value was built
                                            // around one "@"; a catalog or format that itself
                                            // holds "@" would move the parts.
                                            string[] attPattr = atr.Value.Split('@');

                                            // Only the "moneda" format is applied in this branch;
                                            // any other format in the attribute is ignored.
                                            if (string.IsNullOrEmpty(attPattr[1]) == false && attPattr[1].Equals("moneda"))
                                            {
                                                value = formatValue(attPattr[1], value);
                                            }

                                            if (string.IsNullOrEmpty(attPattr[0]) == false)
                                            {
                                                // The catalog lookup runs after formatting, so it
                                                // receives the currency-formatted text when the
                                                // format is "moneda".
                                                value = value + " " + ADD.DTO.CatalogoDocs.CatalogDataManager.GetData(attPattr[0], value);
                                            }

                                            valoresDoc.Add(value);
                                            celdas.Add(value);
                                        }
                                        else
                                        {
                                            // An empty cell is added when a value is missing so
                                            // later values stay under their own column headers;
                                            // celdas gets only the values that were found.
                                            valoresDoc.Add("");
                                        }
                                    }

                                    // Both branches above add one cell per attribute, so every
                                    // severance row is as wide as the attribute list.
                                    if (valoresDoc.Count > 0)
                                    {
                                        cgrid.Rows.Add(valoresDoc.ToArray());
                                        valoresDoc.Clear();
                                    }
                                }
                            }
                        }

                        // Related CFDIs are read by exact key, one dataGrid entry per
                        // CfdiRelacionados group, together with the TipoRelacion values in values.
                        if (docType.Equals("CFDI") && find.Equals("Comprobante.CfdiRelacionados"))
                        {
                            var rels = dataGrid.Where(p => p.Key.Equals("CfdiRelacionados.CfdiRelacionado"));
                            // Index of the current group, used both for the matching TipoRelacion
                            // value and for fetching the group again.
                            int items = 0;
                            foreach (KeyValuePair<string, List<ADD.DocsViewer.XmlData.DataMapGridValue>> r in rels)
                            {
                                // The N-th related-CFDI group is paired with the N-th TipoRelacion
                                // value; if there are fewer TipoRelacion values than groups,
                                // ElementAt throws.
                                var valorTipoRelacion = values.Where(p => p.Key.Equals("Comprobante.CfdiRelacionados.TipoRelacion")).ElementAt(items);
                                var tipoRelacion = valorTipoRelacion.Value;
                                List<ADD.DocsViewer.XmlData.DataMapGridValue> datos = new List<ADD.DocsViewer.XmlData.DataMapGridValue>();

                                // The same group as the loop variable, fetched again by position.
                                KeyValuePair<string, List<ADD.DocsViewer.XmlData.DataMapGridValue>> grupoDatos = rels.ElementAt(items);
                                datos = grupoDatos.Value;

                                if (datos.Any())
                                {
                                    // Each value in the group becomes one grid row, with one cell
                                    // per attribute.
                                    foreach (ADD.DocsViewer.XmlData.DataMapGridValue xmlV in datos)
                                    {
                                        foreach (KeyValuePair<string, string> atr in atribs)
                                        {
                                            // Only the last path segment decides whether the cell
                                            // gets the relation type or the row's value.
                                            string at = atr.Key.Split('.').Last();
                                            string dt = string.Empty;

                                            if (at.Equals("TipoRelacion"))
                                            {
                                                dt = tipoRelacion;
                                                // The last character of the "catalog@format" string
                                                // is dropped to get the catalog name; this works
                                                // only when the format part is empty, e.g.
                                                // "c_TipoRelacion@" becomes "c_TipoRelacion".
                                                dt = dt + " " + ADD.DTO.CatalogoDocs.CatalogDataManager.GetData(atr.Value.Substring(0, atr.Value.Length - 1), dt);
                                            }
                                            else
                                            {
                                                // Every non-TipoRelacion column of this row gets the
                                                // same value, xmlV.Value, so each grid row here
                                                // stands for one related UUID entry.
                                                dt = xmlV.Value;
                                            }

                                            valoresDoc.Add(dt);
                                        }

                                        // Every attribute adds a cell, so this row always matches
                                        // the attribute count.
                                        if (valoresDoc.Count > 0)
                                        {
                                            cgrid.Rows.Add(valoresDoc.ToArray());
                                            valoresDoc.Clear();
                                        }
                                    }
                                }
                                // Advanced for every group, including empty ones, so the pairing
                                // with TipoRelacion values stays in step.
                                items++;
                            }
                        }

                        // Needs a CFDI document, a typed concept object with at least one concept,
                        // and the Conceptos.Concepto grid; LConceptos itself must not be null.
                        if (docType.Equals("CFDI") && conceptosXML33 != null && conceptosXML33.LConceptos.Count > 0 && find.Equals("Conceptos.Concepto"))
                        {
                            // prefix gets one blank per concept cell of the current concept, and
                            // subPartida collects that concept's extra tax rows; both are cleared
                            // after each concept.
                            List<string> prefix = new List<string>();
                            List<List<string>> subPartida = new List<List<string>>();
                            valoresDoc = new List<string>();
                            int i = 0;
                            // One main row per concept, followed by that concept's tax sub-rows
                            // when they are printed.
                            foreach (ADD.DocsViewer.XmlData.Factura33.Concepto concepto in conceptosXML33.LConceptos)
                            {
                                foreach (KeyValuePair<string, string> atr in atribs)
                                {
                                    string[] keyS = atr.Key.Split('.');
                                    // "Comprobante.Conceptos.Concepto.Cantidad" gives
                                    // "Concepto.Cantidad"; the path needs at least two segments.
                                    string ultA = keyS[keyS.Length - 2] + "." + keyS.Last();

                                    // Concept fields are matched on the last two path segments, so
                                    // the configured attributes must end in Concepto.<field>;
                                    // attributes that match no case add no cell at all.
                                    switch (ultA)
                                    {
                                        case "Concepto.ClaveProdServ":
                                            valoresDoc.Add(concepto.ClaveProdServ);
                                            // prefix grows by one blank per concept column so that
                                            // extra tax rows can be shifted right past the concept
                                            // columns.
                                            prefix.Add("");
                                            break;

                                        case "Concepto.NoIdentificacion":
                                            valoresDoc.Add(concepto.NoIdentificacion);
                                            prefix.Add("");
                                            break;

                                        case "Concepto.Cantidad":
                                            valoresDoc.Add(concepto.Cantidad);
                                            prefix.Add("");
                                            break;

                                        case "Concepto.ClaveUnidad":
                                            valoresDoc.Add(concepto.ClaveUnidad);
                                            prefix.Add("");
                                            break;

                                        case "Concepto.Unidad":
                                            valoresDoc.Add(concepto.Unidad);
                                            prefix.Add("");
                                            break;

                                        case "Concepto.Descripcion":
                                            valoresDoc.Add(concepto.Descripcion);
                                            prefix.Add("");
                                            break;

                                        case "Concepto.ValorUnitario":
                                            // Amounts are currency-formatted here whatever Format
                                            // the attribute carries.
                                            valoresDoc.Add(formatValue("moneda", concepto.ValorUnitario));
                                            prefix.Add("");
                                            break;

                                        case "Concepto.Importe":
                                            valoresDoc.Add(formatValue("moneda", concepto.Importe));
                                            prefix.Add("");
                                            break;

                                        case "Concepto.Descuento":
                                            valoresDoc.Add(formatValue("moneda", concepto.Descuento));
                                            prefix.Add("");
                                            break;

                                        case "Concepto.ObjetoImp":
                                            // The object-of-tax code is shown with its description
                                            // from the c_ObjetoImp catalog.
                                            valoresDoc.Add(concepto.ObjetoImp + " " + ADD.DTO.CatalogoDocs.CatalogDataManager.GetData("c_ObjetoImp", concepto.ObjetoImp));
                                            prefix.Add("");
                                            break;
                                    }
                                }
                                // Reset for each concept, so its first transfer tax lands on the
                                // main row.
                                i = 0;
                                bool printOnDataGrid = false;
                                // Transfer taxes of this concept, in list order; i counts them.
                                foreach (ADD.DocsViewer.XmlData.Factura33.Translado s in concepto.LTranslados)
                                {
                                    // Transfer taxes always take four slots in the order Impuesto,
                                    // Base, TasaOCuota, Importe, whatever order the attributes are
                                    // configured in; a slot with no matching attribute stays null.
                                    string[] transData = new string[4];
                                    // Matched on the last segment only, so any attribute whose
                                    // last segment is a tax field name, including concept
                                    // attributes such as Concepto.Importe, also enters these cases
                                    // and writes the slot and the flag.
                                    foreach (KeyValuePair<string, string> atr in atribs)
                                    {
                                        string[] keyS = atr.Key.Split('.');
                                        string ultA = keyS.Last();
                                        switch (ultA)
                                        {
                                            case "Impuesto":
                                                // Tax code followed by its description from the
                                                // c_Impuesto catalog.
                                                transData[0] = s.Impuesto + " " + ADD.DTO.CatalogoDocs.CatalogDataManager.GetData("c_Impuesto", s.Impuesto);
                                                // printOnDataGrid ends up holding the result of
                                                // whichever attribute is processed last in the
                                                // dictionary, so when TasaOCuota comes last the
                                                // sub-rows are not printed.
                                                printOnDataGrid = i != 0;
                                                break;

                                            case "Base":
                                                transData[1] = formatValue("moneda", s.Base);
                                                printOnDataGrid = i != 0;
                                                break;

                                            case "TasaOCuota":
                                                // The rate is shown as stored, without formatting.
                                                transData[2] = s.TasaOCuota;
                                                printOnDataGrid = false;
                                                break;

                                            case "Importe":
                                                transData[3] = formatValue("moneda", s.Importe);
                                                printOnDataGrid = i != 0;
                                                break;

                                            // TipoFactor fills no slot but still sets the flag.
                                            case "TipoFactor":
                                                printOnDataGrid = i != 0;
                                                break;
                                        }
                                    }

                                    // The first transfer tax goes on the concept row itself. Each
                                    // later one becomes a sub-row that starts with blanks under
                                    // the concept columns.
                                    if (i > 0)
                                    {
                                        // A sub-row is one blank per concept cell followed by the
                                        // four transfer slots.
                                        List<string> valores = new List<string>();
                                        valores.AddRange(prefix);
                                        valores.AddRange(transData);
                                        subPartida.Add(valores);
                                    }
                                    else
                                    {
                                        // The first transfer tax extends the main row right after
                                        // the concept cells.
                                        valoresDoc.AddRange(transData);
                                    }
                                    i++;
                                }

                                i = 0;
                                // Keeps the flag as the transfer loop left it, since the
                                // withholding loop below overwrites printOnDataGrid.
                                bool printTraslados = printOnDataGrid;
                                foreach (ADD.DocsViewer.XmlData.Factura33.RetencionesConcepto r in concepto.LRetenciones)
                                {
                                    // Withholding slots are ordered Impuesto, Importe, Base,
                                    // TasaOCuota, which differs from the transfer order.
                                    string[] retData = new string[4];
                                    foreach (KeyValuePair<string, string> atr in atribs)
                                    {
                                        string[] keyS = atr.Key.Split('.');
                                        string ultA = keyS.Last();
                                        switch (ultA)
                                        {
                                            case "Impuesto":
                                                retData[0] = r.Impuesto + " " + ADD.DTO.CatalogoDocs.CatalogDataManager.GetData("c_Impuesto", r.Impuesto);
                                                printOnDataGrid = i != 0;
                                                break;

                                            case "Importe":
                                                retData[1] = formatValue("moneda", r.Importe);
                                                printOnDataGrid = i != 0;
                                                break;

                                            case "Base":
                                                retData[2] = formatValue("moneda", r.Base);
                                                printOnDataGrid = i != 0;
                                                break;

                                            case "TasaOCuota":
                                                retData[3] = r.TasaOCuota;
                                                printOnDataGrid = false;
                                                break;

                                            case "TipoFactor":
                                                printOnDataGrid = i != 0;
                                                break;
                                        }
                                    }

                                    if (i > 0)
                                    {
                                        // The N-th extra withholding (N > 0) is appended to the
                                        // N-th transfer sub-row. When there are more withholdings
                                        // than transfers, it gets a new row with leading blanks:
                                        // 13 for Factura33, otherwise 14, so it lines up under the
                                        // withholding columns.
                                        if ((i - 1) < subPartida.Count())
                                        {
                                            // ElementAt on the list returns the stored sub-row
                                            // itself, so AddRange extends it in place.
                                            subPartida.ElementAt(i - 1).AddRange(retData);
                                        }
                                        else
                                        {
                                            List<string> valores = new List<string> { "", "", "", "", "", "", "", "", "", "", "", "", "", "" };
                                            if (schemaConfig.TipoDocumento == "Factura33")
                                            {
                                                valores = new List<string> { "", "", "", "", "", "", "", "", "", "", "", "", "" };
                                            }

                                            valores.AddRange(retData);
                                            subPartida.Add(valores);
                                        }
                                    }
                                    else
                                    {
                                        // The first withholding extends the main row after the
                                        // transfer slots, or right after the concept cells when
                                        // the concept has no transfer tax.
                                        valoresDoc.AddRange(retData);
                                    }
                                    i++;
                                }

                                // Written once per concept after both tax loops: the concept
                                // cells, then four slots for the first transfer and four for the
                                // first withholding when present.
                                cgrid.Rows.Add(valoresDoc.ToArray());

                                // Sub-rows are printed when the last attribute in either tax
                                // loop set printOnDataGrid for that loop's later taxes, and only
                                // when there are sub-rows.
                                if ((printOnDataGrid || printTraslados) && subPartida.Count > 0)
                                {
                                    foreach (List<string> s in subPartida)
                                    {
                                        cgrid.Rows.Add(s.ToArray());
                                    }
                                }

                                // These buffers are reused for every concept, so they are cleared
                                // after each concept row is written.
                                valoresDoc.Clear();
                                prefix.Clear();
                                subPartida.Clear();
                            }
                            buscaConcepto = false;
                        }

                        // Payment documents: one main row per related document, with that
                        // document's transfer and withholding taxes appended. It runs only when
                        // dataGrid had a group matching the path.
                        if (gridValues.Any() && find.Equals("Pago.DoctoRelacionado"))
                        {
                            List<string> prefix = new List<string>();
                            List<List<string>> subPartida = new List<List<string>>();
                            valoresDoc = new List<string>();

                            // Only the first matching data group is read; rows are grouped by
                            // their Row number, one grid row per document.
                            KeyValuePair<string, List<ADD.DocsViewer.XmlData.DataMapGridValue>> grupoDatos = gridValues.First();

                            // GroupBy keeps the order in which each Row number first appears, so
                            // rows come out in document order.
                            var datos = (from g in grupoDatos.Value
                                         group g by g.Row);

                            int i = 0;
                            // idRow counts related documents in the same order that
                            // getGrupoDocumento counts IdDocumento keys in values, which ties each
                            // row to its tax groups.
                            int idRow = 0;
                            foreach (var item in datos)
                            {
                                grupoDatos = gridValues.First();
                                // All entries with this Row number, taken from the first matching
                                // group.
                                var dataRow = grupoDatos.Value.Where(u => u.Row == item.Key);

                                foreach (KeyValuePair<string, string> atr in atribs)
                                {
                                    List<string> key2 = atr.Key.Split('.').ToList();
                                    // The first path segment is removed so the lookup uses the
                                    // last two remaining segments;
                                    // "Pagos.Pago.DoctoRelacionado.IdDocumento" gives
                                    // "DoctoRelacionado.IdDocumento".
                                    key2.RemoveAt(0);
                                    string findValor = key2[key2.Count() - 2] + "." + key2.Last();
                                    // Substring match on the key; the first entry in row order is
                                    // used.
                                    var values2 = dataRow.Where(l => l.Key.Contains(findValor));

                                    if (values2.Any())
                                    {
                                        // Newlines are turned into spaces because a grid cell
                                        // shows a single line.
                                        string value = values2.First().Value.Replace("\n", " ");
                                        string[] attribs = atr.Value.Split('@');

                                        // The catalog text is appended before the currency format
                                        // here, the reverse of the severance branch.
                                        if (string.IsNullOrEmpty(attribs[0]) == false)
                                        {
                                            value = value + " " + ADD.DTO.CatalogoDocs.CatalogDataManager.GetData(attribs[0], value);
                                        }

                                        if (findValor.Equals("Percepcion.TipoPercepcion"))
                                        {
                                            value = "P" + value;
                                        }

                                        if (string.IsNullOrEmpty(attribs[1]) == false && attribs[1].Equals("moneda"))
                                        {
                                            string svalue = formatValue(attribs[1], value);
                                            valoresDoc.Add(svalue);
                                            // prefix gains one blank per cell added, so sub-rows
                                            // start under the tax columns.
                                            prefix.Add("");
                                        }
                                        else
                                        {
                                            valoresDoc.Add(value);
                                            prefix.Add("");
                                        }

                                        // For perception rows an extra column shows exempt plus
                                        // taxed. double.Parse uses the current culture and the raw
                                        // exempt value; a catalog suffix or a missing
                                        // ImporteGravado makes it throw. For example 100.00 +
                                        // 250.50 shows as the currency form of 350.5.
                                        if (findValor.Equals("Percepcion.ImporteExento"))
                                        {
                                            values2 = dataRow.Where(l => l.Key.Contains("Percepcion.ImporteGravado"));
                                            string gravado = values2.First().Value.Replace("\n", " ");

                                            double importeExento = double.Parse(value);
                                            double importeGravado = double.Parse(gravado);
                                            double valor = importeExento + importeGravado;
                                            string svalue = formatValue("moneda", valor.ToString());

                                            valoresDoc.Add(svalue);
                                            prefix.Add("");
                                        }
                                        celdas.Add(value);
                                    }
                                    else if (findValor.Contains("DoctoRelacionado."))
                                    {
                                        // A missing related-document field still gets a blank so
                                        // the columns stay aligned; other missing fields add no
                                        // cell.
                                        valoresDoc.Add("");
                                        prefix.Add("");
                                    }
                                }

                                // All transfer groups of the payment by exact key;
                                // getGrupoDocumento picks the one belonging to this document.
                                var translados = dataGrid.Where(p => p.Key.Equals("TrasladosDR.TrasladoDR"));
                                int grupoTraslados = getGrupoDocumento(values, "TrasladosDR.", idRow);
                                // Taken when transfer groups exist but this document has none.
                                if (translados != null && translados.Any() && grupoTraslados < 0)
                                {
                                    // A document without transfers leaves their slots blank, so its
                                    // withholdings stay under their own columns.
                                    valoresDoc.AddRange(new string[5]);
                                }
                                else if (translados != null && translados.Any())
                                {
                                    // Transfer slots are filled by exact key, in the order Base,
                                    // Impuesto, TipoFactor, TasaOCuota, Importe. The array is
                                    // cleared for every traslado, so a key that is missing from a
                                    // later one stays blank.
                                    string[] transData = new string[5];
                                    // i counts this document's transfer entries; it starts again
                                    // at 0 in the withholding loop.
                                    i = 0;
                                    // The transfer group is the one that follows this related
                                    // document's IdDocumento in the document.
                                    grupoDatos = translados.ElementAt(grupoTraslados);
                                    // Each Row number inside the group is one transfer.
                                    foreach (var traslado in grupoDatos.Value.GroupBy(g => g.Row))
                                    {
                                        Array.Clear(transData, 0, transData.Length);
                                        // Each entry is placed by its exact key; keys not listed
                                        // leave their slot blank.
                                        for (int count = 0; count < traslado.Count(); count++)
                                        {
                                            var valorTr = traslado.ElementAt(count);

                                            switch (valorTr.Key)
                                            {
                                                case "TrasladosDR.TrasladoDR.BaseDR":
                                                    transData[0] = formatValue("moneda", valorTr.Value);
                                                    break;

                                                case "TrasladosDR.TrasladoDR.ImpuestoDR":
                                                    transData[1] = valorTr.Value;
                                                    break;

                                                case "TrasladosDR.TrasladoDR.TipoFactorDR":
                                                    transData[2] = valorTr.Value;
                                                    break;

                                                case "TrasladosDR.TrasladoDR.TasaOCuotaDR":
                                                    transData[3] = valorTr.Value;
                                                    break;

                                                case "TrasladosDR.TrasladoDR.ImporteDR":
                                                    transData[4] = formatValue("moneda", valorTr.Value);
                                                    break;
                                            }
                                        }

                                        // Later transfers become sub-rows led by one blank per
                                        // document cell.
                                        if (i > 0)
                                        {
                                            List<string> valores = new List<string>();
                                            valores.AddRange(prefix);
                                            valores.AddRange(transData);
                                            subPartida.Add(valores);
                                        }
                                        else
                                        {
                                            valoresDoc.AddRange(transData);
                                        }
                                        i++;
                                    }
                                }
                                //Retenciones
                                var retenciones = dataGrid.Where(p => p.Key.Equals("RetencionesDR.RetencionDR"));
                                int grupoRetenciones = getGrupoDocumento(values, "RetencionesDR.", idRow);
                                // Withholdings are added only when this document has a group;
                                // otherwise the row ends after the transfer cells, if any were
                                // added.
                                if (retenciones != null && retenciones.Any() && grupoRetenciones >= 0)
                                {
                                    // Two slots, ImpuestoDR then ImporteDR, cleared for each
                                    // withholding.
                                    string[] retData = new string[2];
                                    i = 0;
                                    // Withholding groups are found for their document in the same
                                    // way as transfers.
                                    grupoDatos = retenciones.ElementAt(grupoRetenciones);
                                    // Each Row number inside the group is one withholding.
                                    foreach (var ret in grupoDatos.Value.GroupBy(g => g.Row))
                                    {
                                        Array.Clear(retData, 0, retData.Length);
                                        for (int count = 0; count < ret.Count(); count++)
                                        {
                                            var valorTr = ret.ElementAt(count);

                                            switch (valorTr.Key)
                                            {
                                                case "RetencionesDR.RetencionDR.ImpuestoDR":
                                                    retData[0] = valorTr.Value;
                                                    break;

                                                case "RetencionesDR.RetencionDR.ImporteDR":
                                                    retData[1] = formatValue("moneda", valorTr.Value);
                                                    break;
                                            }
                                        }

                                        if (i > 0)
                                        {
                                            // The n-th extra withholding joins the n-th transfer
                                            // sub-row when one exists.
                                            if ((i - 1) < subPartida.Count())
                                            {
                                                subPartida.ElementAt(i - 1).AddRange(retData);
                                            }
                                            else
                                            {
                                                // A withholding with no matching transfer sub-row is
                                                // padded with 15 blanks so it lines up under the
                                                // withholding columns.
                                                List<string> valores = new List<string> { "", "", "", "", "", "", "", "", "", "", "", "", "", "", "" };
                                                valores.AddRange(retData);
                                                subPartida.Add(valores);
                                            }
                                        }
                                        else
                                        {
                                            // The first withholding extends the main row after the
                                            // transfer cells, if any were added.
                                            valoresDoc.AddRange(retData);
                                        }
                                        i++;
                                    }
                                }

                                // The main row is written after both tax loops, then any sub-rows
                                // directly below it.
                                cgrid.Rows.Add(valoresDoc.ToArray());

                                if (i > 0 && subPartida.Count > 0)
                                {
                                    foreach (List<string> s in subPartida)
                                    {
                                        cgrid.Rows.Add(s.ToArray());
                                    }
                                }
                                valoresDoc.Clear();
                                prefix.Clear();
                                subPartida.Clear();
                                // Advanced once per row group to stay in step with the document
                                // count in getGrupoDocumento.
                                idRow++;
                            }
                        }

                        // Perception rows, one per Row number in the first matching group, each
                        // with the extra exempt-plus-taxed total column.
                        if (gridValues.Any() && find.Equals("Percepciones.Percepcion"))
                        {
                            List<string> prefix = new List<string>();
                            List<List<string>> subPartida = new List<List<string>>();
                            valoresDoc = new List<string>();

                            KeyValuePair<string, List<ADD.DocsViewer.XmlData.DataMapGridValue>> grupoDatos = gridValues.First();

                            var datos = (from g in grupoDatos.Value
                                         group g by g.Row);

                            int i = 0;
                            int idRow = 0;
                            foreach (var item in datos)
                            {
                                grupoDatos = gridValues.First();
                                var dataRow = grupoDatos.Value.Where(u => u.Row == item.Key);

                                foreach (KeyValuePair<string, string> atr in atribs)
                                {
                                    List<string> key2 = atr.Key.Split('.').ToList();
                                    // Because the first segment is removed before the last two are
                                    // taken, the attribute path needs at least three segments.
                                    key2.RemoveAt(0);
                                    string findValor = key2[key2.Count() - 2] + "." + key2.Last();
                                    var values2 = dataRow.Where(l => l.Key.Contains(findValor));

                                    if (values2.Any())
                                    {
                                        string value = values2.First().Value.Replace("\n", " ");
                                        string[] attribs = atr.Value.Split('@');

                                        if (string.IsNullOrEmpty(attribs[0]) == false)
                                        {
                                            value = value + " " + ADD.DTO.CatalogoDocs.CatalogDataManager.GetData(attribs[0], value);
                                        }

                                        if (findValor.Equals("Percepcion.TipoPercepcion"))
                                        {
                                            value = "P" + value;
                                        }

                                        if (string.IsNullOrEmpty(attribs[1]) == false && attribs[1].Equals("moneda"))
                                        {
                                            string svalue = formatValue(attribs[1], value);
                                            valoresDoc.Add(svalue);
                                            prefix.Add("");
                                        }
                                        else
                                        {
                                            valoresDoc.Add(value);
                                            prefix.Add("");
                                        }

                                        if (findValor.Equals("Percepcion.ImporteExento"))
                                        {
                                            values2 = dataRow.Where(l => l.Key.Contains("Percepcion.ImporteGravado"));
                                            string gravado = values2.First().Value.Replace("\n", " ");

                                            double importeExento = double.Parse(value);
                                            double importeGravado = double.Parse(gravado);
                                            double valor = importeExento + importeGravado;
                                            string svalue = formatValue("moneda", valor.ToString());

                                            valoresDoc.Add(svalue);
                                            prefix.Add("");
                                        }
                                        celdas.Add(value);
                                    }
                                    else if (valoresDoc.Count <= atribs.Keys.TakeWhile(k => k != atr.Key).Count())
                                    {
                                        // A missing value gets a blank cell, unless the extra cell of an
                                        // earlier value already stands in its column, so later values keep
                                        // their headers.
                                        valoresDoc.Add("");
                                        prefix.Add("");
                                    }
                                }

                                // Each Row group adds one grid row, with the cells found for it.
                                cgrid.Rows.Add(valoresDoc.ToArray());

                                if (i > 0 && subPartida.Count > 0)
                                {
                                    foreach (List<string> s in subPartida)
                                    {
                                        cgrid.Rows.Add(s.ToArray());
                                    }
                                }
                                valoresDoc.Clear();
                                prefix.Clear();
                                subPartida.Clear();
                                idRow++;
                            }
                        }

                        // Deduction rows, one per Row number in the first matching group, with the
                        // amount shown twice.
                        if (gridValues.Any() && find.Equals("Deducciones.Deduccion"))
                        {
                            List<string> prefix = new List<string>();
                            List<List<string>> subPartida = new List<List<string>>();
                            valoresDoc = new List<string>();

                            KeyValuePair<string, List<ADD.DocsViewer.XmlData.DataMapGridValue>> grupoDatos = gridValues.First();

                            var datos = (from g in grupoDatos.Value
                                         group g by g.Row);

                            int i = 0;
                            int idRow = 0;
                            foreach (var item in datos)
                            {
                                grupoDatos = gridValues.First();
                                var dataRow = grupoDatos.Value.Where(u => u.Row == item.Key);

                                foreach (KeyValuePair<string, string> atr in atribs)
                                {
                                    List<string> key2 = atr.Key.Split('.').ToList();
                                    key2.RemoveAt(0);
                                    string findValor = key2[key2.Count() - 2] + "." + key2.Last();
                                    var values2 = dataRow.Where(l => l.Key.Contains(findValor));

                                    if (values2.Any())
                                    {
                                        string value = values2.First().Value.Replace("\n", " ");
                                        string[] attribs = atr.Value.Split('@');

                                        if (string.IsNullOrEmpty(attribs[0]) == false)
                                        {
                                            value = value + " " + ADD.DTO.CatalogoDocs.CatalogDataManager.GetData(attribs[0], value);
                                        }

                                        // The deduction type is shown prefixed with "D", and with
                                        // the catalog text already appended.
                                        if (findValor.Equals("Deduccion.TipoDeduccion"))
                                        {
                                            value = "D" + value;
                                        }

                                        if (string.IsNullOrEmpty(attribs[1]) == false && attribs[1].Equals("moneda"))
                                        {
                                            string svalue = formatValue(attribs[1], value);
                                            valoresDoc.Add(svalue);
                                            prefix.Add("");
                                        }
                                        else
                                        {
                                            valoresDoc.Add(value);
                                            prefix.Add("");
                                        }

                                        // Amount is added a second time in currency form; the
                                        // value may already hold a catalog suffix, and in that
                                        // case formatValue's TryParse gives 0.
                                        if (findValor.Equals("Deduccion.Importe"))
                                        {
                                            string svalue = formatValue("moneda", value.ToString());
                                            valoresDoc.Add(svalue);
                                            prefix.Add("");
                                        }
                                        celdas.Add(value);
                                    }
                                    else if (valoresDoc.Count <= atribs.Keys.TakeWhile(k => k != atr.Key).Count())
                                    {
                                        // A missing value gets a blank cell, unless the extra cell of an
                                        // earlier value already stands in its column, so later values keep
                                        // their headers.
                                        valoresDoc.Add("");
                                        prefix.Add("");
                                    }
                                }
                                cgrid.Rows.Add(valoresDoc.ToArray());

                                if (i > 0 && subPartida.Count > 0)
                                {
                                    foreach (List<string> s in subPartida)
                                    {
                                        cgrid.Rows.Add(s.ToArray());
                                    }
                                }
                                valoresDoc.Clear();
                                prefix.Clear();
                                subPartida.Clear();
                                idRow++;
                            }
                        }

                        // Disability rows, one per Row number; the type gets its c_TipoIncapacidad
                        // description. A field with no value adds no cell, so the row holds only
                        // the fields found.
                        if (gridValues.Any() && find.Equals("Incapacidades.Incapacidad"))
                        {
                            List<string> prefix = new List<string>();
                            List<List<string>> subPartida = new List<List<string>>();
                            valoresDoc = new List<string>();

                            KeyValuePair<string, List<ADD.DocsViewer.XmlData.DataMapGridValue>> grupoDatos = gridValues.First();

                            var datos = (from g in grupoDatos.Value
                                         group g by g.Row);

                            int i = 0;
                            int idRow = 0;
                            foreach (var item in datos)
                            {
                                grupoDatos = gridValues.First();
                                var dataRow = grupoDatos.Value.Where(u => u.Row == item.Key);

                                foreach (KeyValuePair<string, string> atr in atribs)
                                {
                                    List<string> key2 = atr.Key.Split('.').ToList();
                                    key2.RemoveAt(0);
                                    string findValor = key2[key2.Count() - 2] + "." + key2.Last();
                                    var values2 = dataRow.Where(l => l.Key.Contains(findValor));

                                    if (values2.Any())
                                    {
                                        string value = values2.First().Value.Replace("\n", " ");
                                        string[] attribs = atr.Value.Split('@');

                                        if (findValor.Equals("Incapacidad.TipoIncapacidad"))
                                        {
                                            value = value + " " + ADD.DTO.CatalogoDocs.CatalogDataManager.GetData("c_TipoIncapacidad", value);
                                        }
                                        else if (findValor.Equals("Incapacidad.ImporteMonetario"))
                                        {
                                            // The monetary amount gets two cells: the
                                            // currency-formatted one first, then the raw value
                                            // added after it.
                                            string svalue = formatValue("moneda", value.ToString());
                                            valoresDoc.Add(svalue);
                                        }
                                        valoresDoc.Add(value);
                                        celdas.Add(value);
                                    }
                                }
                                cgrid.Rows.Add(valoresDoc.ToArray());


                                if (i > 0 && subPartida.Count > 0)
                                {
                                    foreach (List<string> s in subPartida)
                                    {
                                        cgrid.Rows.Add(s.ToArray());
                                    }
                                }
                                valoresDoc.Clear();
                                prefix.Clear();
                                subPartida.Clear();
                                idRow++;
                            }
                        }

                        // Overtime rows, built the same way as disability rows, with the
                        // c_TipoHoras catalog and the paid amount.
                        if (gridValues.Any() && find.Equals("Percepcion.HorasExtra"))
                        {
                            List<string> prefix = new List<string>();
                            List<List<string>> subPartida = new List<List<string>>();
                            valoresDoc = new List<string>();

                            KeyValuePair<string, List<ADD.DocsViewer.XmlData.DataMapGridValue>> grupoDatos = gridValues.First();

                            var datos = (from g in grupoDatos.Value
                                         group g by g.Row);

                            int i = 0;
                            int idRow = 0;
                            foreach (var item in datos)
                            {
                                grupoDatos = gridValues.First();
                                var dataRow = grupoDatos.Value.Where(u => u.Row == item.Key);

                                foreach (KeyValuePair<string, string> atr in atribs)
                                {
                                    List<string> key2 = atr.Key.Split('.').ToList();
                                    key2.RemoveAt(0);
                                    string findValor = key2[key2.Count() - 2] + "." + key2.Last();
                                    var values2 = dataRow.Where(l => l.Key.Contains(findValor));

                                    if (values2.Any())
                                    {
                                        string value = values2.First().Value.Replace("\n", " ");
                                        string[] attribs = atr.Value.Split('@');

                                        if (findValor.Equals("HorasExtra.TipoHoras"))
                                        {
                                            value = value + " " + ADD.DTO.CatalogoDocs.CatalogDataManager.GetData("c_TipoHoras", value);
                                        }
                                        else if (findValor.Equals("HorasExtra.ImportePagado"))
                                        {
                                            string svalue = formatValue("moneda", value.ToString());
                                            valoresDoc.Add(svalue);
                                        }
                                        valoresDoc.Add(value);
                                        celdas.Add(value);
                                    }
                                }
                                cgrid.Rows.Add(valoresDoc.ToArray());


                                if (i > 0 && subPartida.Count > 0)
                                {
                                    foreach (List<string> s in subPartida)
                                    {
                                        cgrid.Rows.Add(s.ToArray());
                                    }
                                }
                                valoresDoc.Clear();
                                prefix.Clear();
                                subPartida.Clear();
                                idRow++;
                            }
                        }

                        // For payroll, "other payments" are appended to the perception grid. The
                        // attribute "suma" maps to Importe and TipoPercepcion maps to
                        // TipoOtroPago, so they fall under the same columns.
                        if (docType.Equals("CFDI") && find.Equals("Percepciones.Percepcion"))
                        {
                            // Other-payment groups by exact key; only the first group is read, one
                            // grid row per Row number.
                            var percepciones = dataGrid.Where(p => p.Key.Equals("OtrosPagos.OtroPago"));
                            if (percepciones.Any())
                            {
                                KeyValuePair<string, List<ADD.DocsViewer.XmlData.DataMapGridValue>> perce = percepciones.First();
                                foreach (var item in perce.Value.GroupBy(g => g.Row))
                                {
                                    perce = percepciones.First();
                                    var dataRow = perce.Value.Where(u => u.Row == item.Key);

                                    foreach (KeyValuePair<string, string> atr in atribs)
                                    {
                                        List<string> key2 = atr.Key.Split('.').ToList();
                                        // Last segment only; the renames below let perception
                                        // attributes find the matching other-payment fields.
                                        string findValor = key2.Last();

                                        if (findValor.Equals("suma"))
                                        {
                                            findValor = "Importe";
                                        }

                                        if (findValor.Equals("TipoPercepcion"))
                                        {
                                            findValor = "TipoOtroPago";
                                        }

                                        // Substring match, so "Importe" hits any key containing it
                                        // in the row; the first entry in row order is used.
                                        var values2 = dataRow.Where(l => l.Key.Contains(findValor));
                                        if (values2.Any())
                                        {
                                            string value = values2.First().Value; ;
                                            string[] attribs = atr.Value.Split('@');
                                            if (string.IsNullOrEmpty(attribs[0]) == false)
                                            {
                                                value = value + " " + ADD.DTO.CatalogoDocs.CatalogDataManager.GetData(attribs[0], value);
                                            }

                                            if (findValor.Equals("TipoOtroPago"))
                                            {
                                                // The "OP" prefix marks other-payment rows apart
                                                // from the "P" perception rows.
                                                value = "OP" + value;
                                            }

                                            if (findValor.Equals("Importe"))
                                            {
                                                // The amount is currency-formatted whatever Format
                                                // the attribute carries.
                                                value = formatValue("moneda", value);
                                            }
                                            valoresDoc.Add(value);

                                            celdas.Add(value);
                                        }
                                        else
                                        {
                                            // A missing field keeps its column with a blank cell.
                                            valoresDoc.Add("");
                                        }
                                    }

                                    cgrid.Rows.Add(valoresDoc.ToArray());

                                    valoresDoc.Clear();
                                }
                            }
                        }

                        // Generic fill for any other grid. It is skipped for related CFDIs, which
                        // were handled above, and after concepts were built from the typed object.
                        // For a CFDI it runs only with a concept object or under a "Conceptos"
                        // title.
                        if (gridValues.Any() && find.Equals("Comprobante.CfdiRelacionados") == false && buscaConcepto)
                        {
                            if (docType.Equals("CFDI") == false || conceptosXML33 != null || tituloDocumento.Equals("Conceptos"))
                            {
                                KeyValuePair<string, List<ADD.DocsViewer.XmlData.DataMapGridValue>> grupoDatos = gridValues.First();
                                // One grid row per Row number in the first matching group.
                                foreach (var item in grupoDatos.Value.GroupBy(g => g.Row))
                                {
                                    grupoDatos = gridValues.First();
                                    var dataRow = grupoDatos.Value.Where(u => u.Row == item.Key);

                                    foreach (KeyValuePair<string, string> atr in atribs)
                                    {
                                        List<string> key2 = atr.Key.Split('.').ToList();
                                        // For "Comprobante.Conceptos.Concepto.Unidad" the first
                                        // segment is dropped and "Concepto.Unidad" is searched;
                                        // paths need at least three segments.
                                        key2.RemoveAt(0);
                                        string findValor = key2[key2.Count() - 2] + "." + key2.Last();
                                        var values2 = dataRow.Where(l => l.Key.Contains(findValor));
                                        if (values2.Any())
                                        {
                                            string value = values2.First().Value.Replace("\n", " ");
                                            string[] attribs = atr.Value.Split('@');

                                            if (string.IsNullOrEmpty(attribs[0]) == false)
                                            {
                                                value = value + " " + ADD.DTO.CatalogoDocs.CatalogDataManager.GetData(attribs[0], value);
                                            }

                                            if (findValor.Equals("Percepcion.TipoPercepcion"))
                                            {
                                                value = "P" + value;
                                            }

                                            if (string.IsNullOrEmpty(attribs[1]) == false && attribs[1].Equals("moneda"))
                                            {
                                                string svalue = formatValue(attribs[1], value);
                                                valoresDoc.Add(svalue);
                                            }
                                            else
                                            {
                                                valoresDoc.Add(value);
                                            }

                                            if (findValor.Equals("Percepcion.ImporteExento"))
                                            {
                                                values2 = dataRow.Where(l => l.Key.Contains("Percepcion.ImporteGravado"));
                                                string gravado = values2.First().Value.Replace("\n", " ");

                                                double importeExento = double.Parse(value);
                                                double importeGravado = double.Parse(gravado);
                                                double valor = importeExento + importeGravado;
                                                string svalue = formatValue("moneda", valor.ToString());

                                                valoresDoc.Add(svalue);
                                            }

                                            celdas.Add(value);
                                        }
                                        else
                                        {
                                            // Every attribute without a value still takes a cell.
                                            valoresDoc.Add("");
                                        }
                                    }

                                    cgrid.Rows.Add(valoresDoc.ToArray());
                                    valoresDoc.Clear();
                                }
                            }
                        }

                        // The sub-panel takes the horizontal container's style.
                        subPanel = StyleControlManager.ApplyStylePanel(subPanel, c.Estilo);

                        cgrid.Dock = DockStyle.Fill;
                        // The grid fills the sub-panel; it is added before the caption.
                        subPanel.Controls.Add(cgrid);
                        // The group caption is added after the grid, so it docks above the filled
                        // grid.
                        if (c.Etiqueta.ToLower().Equals("true"))
                        {
                            // The caption text is the horizontal container's Titulo; unlike the
                            // container titles, this box is not read-only.
                            TextBox cAgrupador = new TextBox
                            {
                                Text = c.Titulo,
                                Dock = DockStyle.Top
                            };
                            cAgrupador = StyleControlManager.ApplyStyleTextBox(cAgrupador, c.Estilo);
                            subPanel.Controls.Add(cAgrupador);
                        }

                        tlp = StyleControlManager.ApplyStyleContainer(tlp, c.Estilo);

                        // Grid panels go into row 1 at their child's column.
                        tlp.Controls.Add(subPanel, currentCol, 1);
                        currentCol++;
                    });

                    // Grid panels take their height from the row count in the grid type string, so
                    // "grid|8" gives 19 * 8 = 152 pixels. If several grid columns are configured,
                    // the last one processed sets the height.
                    panelResult.Height = _textboxInitialSize * rows;
                    panelResult.Controls.Add(tlp);
                    // Title and table are added to the same parent; the title is added last so it
                    // docks above the filled table.
                    if (config.Etiqueta.ToLower().Equals("true"))
                    {
                        panelResult.Controls.Add(txtTitulo);
                    }
                }
                else if (hContenedores.Count == 1)
                {
                    // Single horizontal child: no table is used; its fields and the title stack
                    // inside one fill-docked panel.
                    Panel subPanel = new Panel()
                    {
                        Name = $"ContenedorPanel_{containerOrder}",
                        BackColor = Color.Transparent,
                        BorderStyle = BorderStyle.None,
                        Dock = DockStyle.Fill,
                        Margin = new Padding(0)
                    };

                    SchemaHContenedores hcont = hContenedores[0];

                    int controlOrder = 1;
                    // Same numbering and reversal as in the side-by-side layout.
                    var orderControls = schemaConfig.Datos.Where(r => r.PadreId == hcont.ID).Select(e => new
                    {
                        e.PadreId,
                        e.Label,
                        e.Atributo,
                        e.AgrupadorEtiqueta,
                        e.Repetible,
                        e.Etiqueta,
                        e.Visible,
                        e.Procesa,
                        e.Estilo,
                        e.Concatena,
                        e.ClaveValor,
                        e.Key,
                        e.Format,
                        e.Operacion,
                        Orden = controlOrder++
                    }).ToList().OrderByDescending(o => o.Orden).ToList();

                    // Same sizing rule as the side-by-side case: with 4 fields the panel is 19 * 6
                    // = 114 pixels tall before any adjustment.
                    panelResult.Height = _textboxInitialSize * (orderControls.Count + 2);

                    panelResult.BorderStyle = BorderStyle.None;

                    // Uses the reversed list as it stands, so the last configured field is added
                    // first.
                    orderControls.ToList().ForEach(f =>
                    {
                        string value = string.Empty;
                        if (string.IsNullOrEmpty(f.Atributo) == false && f.Key.Equals("xml"))
                        {
                            string[] valorCampo = f.Atributo.Split('.');
                            string find = valorCampo[valorCampo.Length - 2] + "." + valorCampo[valorCampo.Length - 1];
                            var vals = values.Where(v => v.Key.Contains(find));
                            if (vals.Any())
                            {
                                value = vals.FirstOrDefault().Value;
                                if (f.Operacion.Any())
                                {
                                    value = getValorOperacion(value, f.Operacion, values, metadatos).ToString();
                                }
                                if (string.IsNullOrEmpty(f.Format) == false)
                                {
                                    value = formatValue(f.Format, value);
                                }
                            }

                            if (string.IsNullOrEmpty(f.Procesa) == false)
                            {
                                value = value + " " + ADD.DTO.CatalogoDocs.CatalogDataManager.GetData(f.Procesa, value);
                            }

                            // Concatenated text is built for every XML field, whether or not a
                            // value was found; the side-by-side layout does not build it at all.
                            string vc1 = getValorConcatena(f.Concatena, values, metadatos);
                            if (vc1.Contains("Preliminar"))
                            {
                                // When the concatenated text holds "Preliminar" the panel is made
                                // one row shorter; with 4 fields it becomes 19 * 5 = 95 instead of
                                // 114.
                                panelResult.Height = _textboxInitialSize * (orderControls.Count + 1);
                            }
                            if (string.IsNullOrEmpty(vc1) == false)
                            {
                                value += vc1;
                            }
                        }
                        else if (metadatos != null)
                        {
                            // Metadata values get Format applied in this layout, while the
                            // side-by-side layout uses them as returned.
                            value = getValorMetadata(f.Atributo, metadatos);
                            if (string.IsNullOrEmpty(f.Format) == false)
                            {
                                value = formatValue(f.Format, value);
                            }

                            string vc1 = getValorConcatena(f.Concatena, values, metadatos);
                            if (string.IsNullOrEmpty(vc1) == false)
                            {
                                value += vc1;
                            }
                        }

                        UCDatos datos = new UCDatos
                        {
                            Name = string.Format("Ctrl_{0}_{1}", f.PadreId, f.Label.Replace(":", string.Empty)),
                            Etiqueta = f.Label,
                            Visible = f.Visible,
                            Dock = DockStyle.Top,
                            BackColor = Color.Transparent,
                            BorderStyle = BorderStyle.None,
                            MostraBorder = false,
                            Valor = value
                        };

                        datos.txtEtiqueta = StyleControlManager.ApplyStyleTextBox(datos.txtEtiqueta, f.Estilo);
                        datos.txtValor = StyleControlManager.ApplyStyleTextBox(datos.txtValor, f.Estilo);

                        subPanel = StyleControlManager.ApplyStylePanel(subPanel, f.Estilo);

                        // Format must not be null here.
                        if (f.Format.Equals("moneda"))
                        {
                            datos.txtValor.TextAlign = HorizontalAlignment.Right;
                        }

                        // Added in reverse order, so the first field docks topmost.
                        subPanel.Controls.Add(datos);
                    });

                    // The title is added after the field controls so that, docked Top, it ends up
                    // above all of them.
                    if (config.Etiqueta.ToLower().Equals("true"))
                    {
                        subPanel.Controls.Add(txtTitulo);
                    }

                    // The single panel is the only child of the result panel besides nothing else;
                    // the title sits inside it.
                    panelResult.Controls.Add(subPanel);
                }
                else
                {
                    // Multi-column layout for several non-grid children, one field panel per
                    // child.
                    TableLayoutPanel tlp = new TableLayoutPanel();
                    tlp.Name = $"ContenedorPanel_{containerOrder}";
                    tlp.Dock = DockStyle.Fill;
                    // Unlike the other tables here, this one has a white background.
                    tlp.BackColor = Color.White;
                    tlp.CellBorderStyle = TableLayoutPanelCellBorderStyle.None;
                    tlp.RowCount = 1;
                    tlp.Margin = new Padding(0);
                    // One column per horizontal child.
                    tlp.ColumnCount = hContenedores.Count;

                    // Height follows the tallest horizontal column, not the total number of
                    // fields, because the columns sit side by side.
                    int totalRows = TotalControls(config.ID, schemaConfig);

                    // The payroll 4.0 employee block uses the taller row height; with 10 rows it
                    // is 21 * 12 = 252 pixels against 19 * 12 = 228. The single & evaluates both
                    // sides, which does no harm here because both sides are plain comparisons.
                    if (schemaConfig.TipoDocumento == "Factura40_Nomina12" & config.Titulo == "Empleado")
                    {
                        panelResult.Height = _textboxInitialSizeNom40 * (totalRows + 2);
                    }
                    else
                    {
                        panelResult.Height = _textboxInitialSize * (totalRows + 2);
                    }

                    int currentCol = 0;

                    Panel subPanel = null;

                    // Each child becomes one column panel in configuration order.
                    hContenedores.ForEach(c =>
                    {
                        ColumnStyle cs = new ColumnStyle(SizeType.Percent, c.Tamano);
                        tlp.ColumnStyles.Add(cs);

                        // A new panel per child; the shared variable refers to the current one
                        // only.
                        subPanel = new Panel()
                        {
                            BackColor = Color.Transparent,
                            BorderStyle = BorderStyle.None,
                            Dock = DockStyle.Fill,
                            Margin = new Padding(0)
                        };

                        int controlOrder = 1;
                        var orderControls = schemaConfig.Datos.Where(r => r.PadreId == c.ID).Select(e => new
                        {
                            e.PadreId,
                            e.Label,
                            e.Atributo,
                            e.AgrupadorEtiqueta,
                            e.Repetible,
                            e.Etiqueta,
                            e.Visible,
                            e.Procesa,
                            e.Estilo,
                            e.Concatena,
                            e.ClaveValor,
                            e.Key,
                            e.Format,
                            e.Operacion,
                            Orden = controlOrder++
                        }).ToList().OrderByDescending(o => o.Orden).ToList();

                        orderControls.OrderByDescending(o => o.Orden)
                        .ToList()
                        .ForEach(f =>
                    {
                        string value = string.Empty;
                        // Same value lookup as the single-child layout: XML path, operation,
                        // format, catalog and concatenated suffix, or metadata when passed.
                        if (string.IsNullOrEmpty(f.Atributo) == false && f.Key.Equals("xml"))
                        {
                            string[] valorCampo = f.Atributo.Split('.');
                            string find = valorCampo[valorCampo.Length - 2] + "." + valorCampo[valorCampo.Length - 1];
                            var vals = values.Where(v => v.Key.Contains(find));
                            if (vals.Any())
                            {
                                value = vals.FirstOrDefault().Value;
                                if (f.Operacion.Any())
                                {
                                    value = getValorOperacion(value, f.Operacion, values, metadatos).ToString();
                                }

                                if (string.IsNullOrEmpty(f.Format) == false)
                                {
                                    value = formatValue(f.Format, value);
                                }
                            }

                            if (string.IsNullOrEmpty(f.Procesa) == false)
                            {
                                value = value + " " + ADD.DTO.CatalogoDocs.CatalogDataManager.GetData(f.Procesa, value);
                            }

                            string vc1 = getValorConcatena(f.Concatena, values, metadatos);
                            if (string.IsNullOrEmpty(vc1) == false)
                            {
                                value += vc1;
                            }
                        }
                        else if (metadatos != null)
                        {
                            value = getValorMetadata(f.Atributo, metadatos);

                            if (string.IsNullOrEmpty(f.Format) == false)
                            {
                                value = formatValue(f.Format, value);
                            }

                            string vc1 = getValorConcatena(f.Concatena, values, metadatos);
                            if (string.IsNullOrEmpty(vc1) == false)
                            {
                                value += vc1;
                            }
                        }

                        UCDatos datos = new UCDatos
                        {
                            Name = string.Format("Ctrl_{0}_{1}", f.PadreId, f.Label.Replace(":", string.Empty)),
                            Etiqueta = f.Label,
                            Visible = f.Visible,
                            Dock = DockStyle.Top,
                            BorderStyle = BorderStyle.None,
                            BackColor = Color.Transparent,
                            Valor = value
                        };

                        datos.txtEtiqueta = StyleControlManager.ApplyStyleTextBox(datos.txtEtiqueta, f.Estilo);
                        datos.txtValor = StyleControlManager.ApplyStyleTextBox(datos.txtValor, f.Estilo);

                        subPanel = StyleControlManager.ApplyStylePanel(subPanel, f.Estilo);

                        if (f.Format.Equals("moneda"))
                        {
                            datos.txtValor.TextAlign = HorizontalAlignment.Right;
                            Console.WriteLine(datos.txtValor.Width);
                        }

                        subPanel.Controls.Add(datos);
                    });

                        // Placed in row 1 at this child's column; here the table is styled after
                        // placing, the reverse of the grid branch.
                        tlp.Controls.Add(subPanel, currentCol, 1);

                        tlp = StyleControlManager.ApplyStyleContainer(tlp, c.Estilo);

                        currentCol++;
                    });

                    panelResult.Controls.Add(tlp);

                    // The title is added after the table; docked Top and added last, it sits above
                    // the Fill-docked table.
                    if (config.Etiqueta.ToLower().Equals("true"))
                    {
                        panelResult.Controls.Add(txtTitulo);
                    }
                }
            }
            // The outer panel's style is taken from the first container with this Orden; there
            // must be one, or First throws.
            string beh = schemaConfig.VContenedor.First(p => p.Orden == containerOrder).Estilo;

            // The outer style is applied last, after every child is in place.
            panelResult = StyleControlManager.ApplyStylePanel(panelResult, beh);

            return panelResult;
        }

        /// <summary>
        /// Returns the largest field count among the horizontal children of one vertical container.
        /// It throws when the container has no children with fields.
        /// </summary>
        private static int TotalControls(int idVContainer, SchemaConfig schemaConfig)
        {
            // Same grouping as in ConfigureVContainers: fields are counted per horizontal
            // container, joined to their vertical parent, and the largest count per parent is
            // kept; children with 3, 7 and 5 fields give 7.
            return (from cont in schemaConfig.Datos
                                            .GroupBy(c => c.PadreId)
                                            .Select(grp => new { Key = grp.Key, Datos = grp.Count() })
                                            .ToList()
                                    join hcon in schemaConfig.HContenedor on cont.Key equals hcon.ID
                                    select new { PadreID = hcon.PadreID, Datos = cont.Datos }
                                    into f
                                    group f by f.PadreID into g
                                    select new { Id = g.Key, Rows = g.Max(row => row.Datos) }
            into res
                                    where res.Id == idVContainer
                                    select res).FirstOrDefault().Rows;
        }

        /// <summary>
        /// Index, among the grid entries of one payment tax group, of the group of the idRow-th
        /// related document, or -1 when that document has none. The values keep document order: a
        /// group belongs to the IdDocumento before it, and each document has at most one.
        /// </summary>
        private static int getGrupoDocumento(List<KeyValuePair<string, string>> values, string grupo, int idRow)
        {
            // documento is the index of the latest IdDocumento seen and starts at -1; ultimo is
            // the document whose group was last counted. As both start at -1, group keys before
            // the first IdDocumento are not counted.
            int documento = -1;
            int ultimo = -1;
            int grupos = 0;
            // Keys Id, TrasladosDR.a, TrasladosDR.b, Id, Id, TrasladosDR.a give documents 0, 1 and
            // 2; for idRow 2 the result is 1, for idRow 0 it is 0, and for idRow 1 it is -1.
            foreach (var v in values)
            {
                if (v.Key.Equals("Pago.DoctoRelacionado.IdDocumento"))
                {
                    documento++;
                }
                else if (v.Key.StartsWith(grupo) && ultimo != documento)
                {
                    if (documento == idRow)
                    {
                        return grupos;
                    }
                    // Marks this document's group as counted so its further keys are skipped.
                    ultimo = documento;
                    grupos++;
                }
            }
            return -1;
        }

        /// <summary>
        /// Maps a metadata attribute name to its value; unknown names give an empty string.
        /// metadatos must not be null.
        /// </summary>
        private static string getValorMetadata(string atributo, Metadatos metadatos)
        {
            string ret = string.Empty;
            // Matched by exact, case-sensitive name; the six known names each read one metadata
            // property.
            switch (atributo)
            {
                case "SalaryType":
                    ret = metadatos.SalaryType;
                    break;

                case "Periodo":
                    ret = metadatos.Periodo;
                    break;

                case "InicioPeriodo":
                    ret = metadatos.InicioPeriodo;
                    break;

                case "FinPeriodo":
                    ret = metadatos.FinPeriodo;
                    break;

                case "Estatus":
                    ret = metadatos.Estatus;
                    break;

                case "TotalPayRoll":
                    ret = metadatos.TotalPayRoll;
                    break;
            }
            return ret;
        }

        /// <summary>
        /// Builds the text added after a field. Each item adds its separator and then its value. A
        /// missing metadata value without "Preliminar" in its separator clears everything built so
        /// far.
        /// </summary>
        private static string getValorConcatena(List<SchemaDatosConcatena> concatena, List<KeyValuePair<string, string>> values, Metadatos metadatos)
        {
            string ret = string.Empty;
            string itemsData = string.Empty;
            // concatena must not be null; an empty list returns an empty string.
            if (concatena.Any())
            {
                foreach (var item in concatena)
                {
                    // Item Key must not be null; only "xml" reads from values, any other key reads
                    // metadata.
                    if (item.Key.Equals("xml"))
                    {
                        string[] sa = item.Valor.Split('.');
                        // A dotted path is looked up in the XML values; a single segment is used
                        // as literal text.
                        if (sa.Length > 1)
                        {
                            string findC = sa[sa.Length - 2] + "." + sa[sa.Length - 1];
                            // With no match, FirstOrDefault gives a default pair whose Value is
                            // null, which is then treated as empty.
                            itemsData = values.Where(v => v.Key.Contains(findC)).FirstOrDefault().Value;
                        }
                        else
                        {
                            itemsData = sa[0];
                        }

                        if (string.IsNullOrEmpty(itemsData) == false)
                        {
                            if (string.IsNullOrEmpty(item.Format) == false)
                            {
                                itemsData = formatValue(item.Format, itemsData);
                            }
                            // Separator " - " with value "A1" appends " - A1" to the text built so
                            // far.
                            ret = ret + item.Separador + itemsData;
                        }
                        else if (item.Separador.Contains("Preliminar"))
                        {
                            // An empty XML value adds its separator alone when the separator
                            // contains "Preliminar"; otherwise the item is skipped and the earlier
                            // text is kept.
                            ret += item.Separador;
                        }
                    }
                    else
                    {
                        // metadatos must not be null for non-XML items.
                        itemsData = getValorMetadata(item.Valor, metadatos);

                        if (string.IsNullOrEmpty(item.Format) == false)
                        {
                            itemsData = formatValue(item.Format, itemsData);
                        }

                        if (string.IsNullOrEmpty(itemsData) == false)
                        {
                            ret = ret + item.Separador + itemsData;
                        }
                        else if (item.Separador.Contains("Preliminar"))
                        {
                            ret += item.Separador;
                        }
                        else
                        {
                            ret = string.Empty;
                        }
                    }
                }
            }
            return ret;
        }

        /// <summary>
        /// Applies the operations in order, each to the running result; with 100, "*" 16 and then
        /// "/" 100, the result is 100 * 16 / 100 = 16. An empty list returns 0, not the input.
        /// </summary>
        private static double getValorOperacion(string valor1, List<SchemaDatosOperacion> datosOperacion, List<KeyValuePair<string, string>> values, Metadatos metadatos)
        {
            // double.Parse uses the current culture and throws on text that is not a number.
            double oper1 = double.Parse(valor1);
            double oper2 = 0f;
            double res = 0f;
            // Operations chain left to right without precedence: on 5, "+" 10 then "*" 2 gives (5
            // + 10) * 2 = 30.
            foreach (var o in datosOperacion)
            {
                if (o.Key.Equals("xml"))
                {
                    string[] sa = o.Valor.Split('.');
                    if (sa.Length > 1)
                    {
                        string findC = sa[sa.Length - 2] + "." + sa[sa.Length - 1];
                        var xvalue = values.Where(v => v.Key.Contains(findC));
                        // An XML operand with no match keeps oper2 at 0, which makes "/" give
                        // infinity.
                        if (xvalue.FirstOrDefault().Value != null)
                        {
                            // The first pair whose key contains the path supplies the operand,
                            // which must be numeric text.
                            oper2 = double.Parse(xvalue.FirstOrDefault().Value);
                        }
                    }
                    else
                    {
                        // A single-segment XML operand is a literal number such as "100".
                        oper2 = double.Parse(sa[0]);
                    }
                }
                else
                {
                    // Metadata operands must hold numeric text; an unknown name gives an empty
                    // string, which double.Parse rejects.
                    oper2 = double.Parse(getValorMetadata(o.Valor, metadatos));
                }

                res = operaValores(oper1, oper2, o.Operador);
                // The running result becomes the next left operand.
                oper1 = res;
                oper2 = 0f;
            }
            return res;
        }

        /// <summary>
        /// An unknown operator gives 0.
        /// </summary>
        private static double operaValores(double valor1, double valor2, string operador)
        {
            double ret = 0f;

            switch (operador)
            {
                case "+":
                    ret = valor1 + valor2;
                    break;

                case "-":
                    ret = valor1 - valor2;
                    break;

                case "*":
                    ret = valor1 * valor2;
                    break;

                case "/":
                    // Division follows double rules: a non-zero value over zero gives infinity,
                    // and 0 / 0 gives NaN.
                    ret = valor1 / valor2;
                    break;
            }

            return ret;
        }

        /// <summary>
        /// Formats dates, times and currency. Any parse failure is swallowed and gives an empty
        /// string; unknown formats return the value as it is.
        /// </summary>
        private static string formatValue(string format, string value)
        {
            string ret = string.Empty;
            try
            {
                // format is matched exactly; "fecha.hora" is its own case.
                switch (format)
                {
                    case "fecha":
                        // Date values shorter than 6 characters are treated as empty.
                        if ((string.IsNullOrEmpty(value) == false && value.Length > 5) && !value.Equals(":"))
                        {
                            // Periods are removed because some cultures' month abbreviations end
                            // in one, for example "ene." becomes "ene".
                            ret = Convert.ToDateTime(value).ToString("dd/MMM/yyyy").Replace(".", "");
                        }
                        else
                        {
                            ret = string.Empty;
                        }
                        break;

                    case "hora":
                        // An empty value or a bare ":" counts as no time.
                        if (string.IsNullOrEmpty(value) || value.Equals(":"))
                        {
                            break;
                        }
                        // Convert.ToDateTime parses with the current culture; only the 24-hour
                        // time is kept, so a time of 14:07:09 shows as "14:07:09".
                        ret = Convert.ToDateTime(value).ToString("HH:mm:ss");
                        break;

                    case "fecha.hora":
                        if (string.IsNullOrEmpty(value) || value.Equals(":"))
                        {
                            break;
                        }
                        // Day, abbreviated month and year, followed by the 24-hour time, with
                        // periods removed as in the date case.
                        ret = Convert.ToDateTime(value).ToString("dd/MMM/yyyy HH:mm:ss").Replace(".", "");
                        break;

                    case "moneda":
                        double dvalue = 0;
                        // Text that does not parse gives 0, so the cell shows the currency form of
                        // zero rather than being empty.
                        double.TryParse(value, out dvalue);
                        // "C2" uses the current culture's currency symbol and separators with two
                        // decimals, so 1234.5 shows as that culture's form of 1,234.50.
                        ret = dvalue.ToString("C2", CultureInfo.CurrentCulture);
                        break;

                    default:
                        // Unknown formats pass the text through unchanged.
                        ret = value;
                        break;
                }
            }
            catch (Exception)
            {
            }

            // Stays empty when parsing throws.
            return ret;
        }

        #endregion Contenedores
    }
}
