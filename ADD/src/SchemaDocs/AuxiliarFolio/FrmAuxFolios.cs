/*
 * Shows a folio auxiliary report in a dockable window, built from a tree whose root Tag holds
 * header key/value pairs, whose children are polizas and whose grandchildren are comprobantes. The
 * constructor builds the controls, and LoadData then fills the header labels and adds grid rows,
 * using GetValueCollection for lookups and the two format helpers for amounts and rates. LoadData
 * also keeps the file path and XML document. The Ver XML button later uses them to open the file
 * in the system's XML viewer, or to save the document to a derived path first when that file no
 * longer exists.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using WeifenLuo.WinFormsUI.Docking;
using System.Xml;

using System.Diagnostics;
using System.IO;
using System.Globalization;

namespace ADD.SchemaDocs.AuxiliarFolio
{
    /// <summary>
    /// Read-only preview of a folio auxiliary report, filled once through LoadData.
    /// </summary>
    public class FrmAuxFolios : DockContent
    {
        /// <summary>
        /// Path of the report's XML file; btnXML_Click opens it directly when it exists, or derives
        /// the save location of a copy from it.
        /// </summary>
        private string _filePath;
        /// <summary>
        /// In-memory XML that is written to disk only when the file at _filePath is missing.
        /// </summary>
        private XmlDocument document;
        private IContainer components;
        private Label label9;
        private Panel panel10;
        private Label lblRFC;
        private Label lblTipoSolicitud;
        private Label lblPeriodo;
        private Panel panel9;
        private Panel panel8;
        private Label label1;
        private DataGridView gridDatos;
        private Panel panel6;
        private Panel panel7;
        private Panel panel12;
        private Panel panel11;
        private DockPanel dockPanel1;
        private Label lblVersion;
        private Panel panel5;
        private Label lblContpaq;
        private Label lblContabilidad;
        private Panel panel4;
        private Panel panel13;
        private Button btnXML;
        private Panel panel14;
        private Panel panel2;
        private Panel panel3;
        private Panel panel1;
        private Label lblNumOrden;
        private DataGridViewTextBoxColumn Poliza;
        private DataGridViewTextBoxColumn Fecha;
        private DataGridViewTextBoxColumn UUID;
        private DataGridViewTextBoxColumn RFC;
        private DataGridViewTextBoxColumn MontoTotal;
        private DataGridViewTextBoxColumn Moneda;
        private DataGridViewTextBoxColumn TipoCambio;
        private TableLayoutPanel tableLayoutPanel1;
        private Label label2;
        private Label label3;

        public FrmAuxFolios()
        {
            // Must run before LoadData, which writes into the labels and grid columns created
            // here.
            InitializeComponent();
        }

        public void LoadData(TreeNodeCollection data, string filePath, XmlDocument document)
        {
            // Neither value is used while loading; both are kept only for btnXML_Click.
            this.document = document;
            _filePath = filePath;
            inicializaTabla();

            // The root node's Tag must hold the header pairs. Any key looked up below that is
            // missing gives FindIndex -1, and the indexer throws.
            List<Tuple<string, string>> miscDataCollection = data[0].Tag as List<Tuple<string, string>>;

            int numMes = 1;
            // If TryParse fails, it sets numMes to 0, which calculaMes shows as January.
            int.TryParse(miscDataCollection[miscDataCollection.FindIndex(p => p.Item1 == "Mes")].Item2, out numMes);

            // Mes "3" gives "Periodo: Marzo " followed by the Anio text.
            this.lblPeriodo.Text = this.calculaMes(numMes) + " " + miscDataCollection[miscDataCollection.FindIndex(p => p.Item1 == "Anio")].Item2;
            // These labels keep their designer caption and append the value. lblPeriodo is
            // replaced instead, because calculaMes supplies its own prefix.
            this.lblTipoSolicitud.Text = this.lblTipoSolicitud.Text + miscDataCollection[miscDataCollection.FindIndex(p => p.Item1 == "TipoSolicitud")].Item2;
            this.lblRFC.Text = this.lblRFC.Text + miscDataCollection[miscDataCollection.FindIndex(p => p.Item1 == "RFC")].Item2;
            this.lblNumOrden.Text = this.lblNumOrden.Text + miscDataCollection[miscDataCollection.FindIndex(p => p.Item1 == "NumOrden")].Item2;
            this.lblVersion.Text = this.lblVersion.Text + miscDataCollection[miscDataCollection.FindIndex(p => p.Item1 == "Version")].Item2;
            // Same root node whose Tag supplied the header values above.
            TreeNode treeNode = data[0];

            // Each child is a poliza and each grandchild is a comprobante. The counter restarts
            // per poliza, so only its first comprobante row repeats the poliza number and date;
            // later rows leave them blank.
            foreach (TreeNode node in treeNode.Nodes)
            {
                // The value 1 marks the first comprobante of this poliza, and it is raised to 2
                // after that row is added.
                int cantidadNodoAtributosComprobante = 1;
                // If a Tag is not a List<Tuple<string, string>>, `as` yields null and the first
                // GetValueCollection call on it throws.
                List<Tuple<string, string>> nodoCols = node.Tag as List<Tuple<string, string>>;
                // A poliza with no comprobantes still gets one row, with its comprobante columns
                // empty.
                if (node.Nodes.Count == 0)
                {
                    // Convert.ToDateTime and ToString get no culture, so both parsing and the
                    // month abbreviation follow the current culture.
                    this.gridDatos.Rows.Add(new object[] {
                                this.GetValueCollection(nodoCols, "NumUnIdenPol"),
                                Convert.ToDateTime(this.GetValueCollection(nodoCols, "Fecha")).ToString("dd/MMM/yyyy"),
                                "",
                                "",
                                "",
                                "",
                                ""});
                    cantidadNodoAtributosComprobante++;
                    continue;
                }
                foreach (TreeNode node2 in node.Nodes)
                {
                    List<Tuple<string, string>> collection = node2.Tag as List<Tuple<string, string>>;
                    // Missing keys come back as empty strings, which become "0.0" before
                    // double.Parse; non-empty text must parse under the current culture, or it
                    // throws.
                    string montoTotal = this.GetValueCollection(collection, "MontoTotal");
                    string tipoCambio = this.GetValueCollection(collection, "TipCamb");

                    // An empty or missing Moneda is shown as "MXN".
                    String moneda = this.GetValueCollection(collection, "Moneda");
                    
                    // Only the first comprobante row carries the poliza number and date.
                    if (cantidadNodoAtributosComprobante == 1)
                    {
                        // Fecha must be present and parseable, since an empty value makes
                        // Convert.ToDateTime throw.
                        this.gridDatos.Rows.Add(new object[] {
                            this.GetValueCollection(nodoCols, "NumUnIdenPol"),
                            Convert.ToDateTime(this.GetValueCollection(nodoCols, "Fecha")).ToString("dd/MMM/yyyy"),
                            this.GetValueCollection(collection, "UUID_CFDI"),
                            this.GetValueCollection(collection, "RFC"), 
                            this.getImporteFormat(double.Parse(string.IsNullOrEmpty(montoTotal) ? "0.0" : montoTotal)),
                            String.IsNullOrEmpty(moneda) ? "MXN" : moneda,
                            this.getTipoCambioFormat(double.Parse(string.IsNullOrEmpty(tipoCambio) ? "0.0" : tipoCambio))});
                        cantidadNodoAtributosComprobante++;
                        continue;
                    }
                    // Later rows of the same poliza leave the first two cells blank.
                    this.gridDatos.Rows.Add(new object[] { "", "", 
                        this.GetValueCollection(collection, "UUID_CFDI"), 
                        this.GetValueCollection(collection, "RFC"), 
                        this.getImporteFormat(double.Parse(string.IsNullOrEmpty(montoTotal) ? "0.0" : montoTotal)),
                        String.IsNullOrEmpty(moneda) ? "MXN" : moneda,
                        this.getTipoCambioFormat(double.Parse(string.IsNullOrEmpty(tipoCambio) ? "0.0" : tipoCambio))
                    });
                }
            }
        }

        /// <summary>
        /// Widths are set by index, so they apply to Poliza, Fecha and UUID only while
        /// InitializeComponent adds the columns in that order.
        /// </summary>
        private void inicializaTabla()
        {
            this.gridDatos.Columns[0].Width = 200;
            this.gridDatos.Columns[1].Width = 70;
            this.gridDatos.Columns[2].Width = 250;
        }

        /// <summary>
        /// Amounts use the "0,0.00" pattern, which pads to at least two integer digits, so 5
        /// formats as "05.00" and the leading zero is then cut to give "5.00". Zero formats as
        /// "00.00" and is returned as "0.00".
        /// </summary>
        private string getImporteFormat(double valor)
        {
            // 1234.5 formats as "1,234.50"; its first character is not "0", so it is returned
            // unchanged.
            string str = string.Format(CultureInfo.InvariantCulture, "{0:0,0.00}", valor);
            if (str == "00.00")
            {
                return "0.00";
            }
            // Only one character is removed, which is all the padding leaves: 5 gives "05.00" and
            // 12 gives "12.00" with nothing cut.
            if (str.Substring(0, 1).Equals("0"))
            {
                str = str.Substring(1, str.Length - 1);
            }
            return str;
        }

        /// <summary>
        /// Rates use the same padding at four decimals, so 0.5 becomes "00.5000" and then "0.5000".
        /// A zero or missing rate is shown as "1.0000", not zero.
        /// </summary>
        private string getTipoCambioFormat(double valor)
        {
            // 17.5 formats as "17.5000" and keeps all its digits.
            string str = string.Format(CultureInfo.InvariantCulture, "{0:0,0.0000}", valor);
            // This check must come before the trim, because a zero rate is replaced by "1.0000"
            // rather than trimmed.
            if (str == "00.0000")
            {
                return "1.0000";
            }
            if (str.Substring(0, 1).Equals("0"))
            {
                str = str.Substring(1, str.Length - 1);
            }
            return str;
        }

        /// <summary>
        /// Any month outside 1 to 12 falls back to January.
        /// </summary>
        private string calculaMes(int numMes)
        {
            // Maps 1 through 12 to Spanish month names, each behind the same "Periodo: " prefix
            // that the label's designer caption already shows.
            switch (numMes)
            {
                case 1:
                    return "Periodo: Enero";

                case 2:
                    return "Periodo: Febrero";

                case 3:
                    return "Periodo: Marzo";

                case 4:
                    return "Periodo: Abril";

                case 5:
                    return "Periodo: Mayo";

                case 6:
                    return "Periodo: Junio";

                case 7:
                    return "Periodo: Julio";

                case 8:
                    return "Periodo: Agosto";

                case 9:
                    return "Periodo: Septiembre";

                case 10:
                    return "Periodo: Octubre";

                case 11:
                    return "Periodo: Noviembre";

                case 12:
                    return "Periodo: Diciembre";
            }
            return "Periodo: Enero";
        }

        /// <summary>
        /// Returns the first pair whose key matches, or an empty string if none does. The
        /// collection itself must not be null.
        /// </summary>
        private string GetValueCollection(List<Tuple<string, string>> collection, string value)
        {
            string str = string.Empty;
            // A missing key keeps the empty string, which LoadData turns into "0.0", "MXN" or a
            // blank cell, but a missing Fecha makes Convert.ToDateTime throw.
            if (collection.Exists(p => p.Item1 == value))
            {
                str = collection[collection.FindIndex(p => p.Item1 == value)].Item2;
            }
            return str;
        }

        private void btnXML_Click(object sender, EventArgs e)
        {
            // When the file exists, it is opened as it is on disk, and the in-memory document is
            // not written.
            if (File.Exists(this._filePath))
            {
                this.ejecutaVisorXML(this._filePath);
            }
            else
            {
                // For "C:\dir\file.xml" this gives the folder "C:\dirVP", and the next line builds
                // "C:\dirVP\file.xml". The path must contain a backslash, or the Substring call
                // throws.
                string str = this._filePath.Substring(0, this._filePath.LastIndexOf("\\")) + "VP";
                string aFilePath = str + this._filePath.Substring(this._filePath.LastIndexOf("\\"), this._filePath.Length - this._filePath.LastIndexOf("\\"));
                // The folder is created on the first click; later clicks reuse it and overwrite
                // the same copy.
                if (!Directory.Exists(str))
                {
                    Directory.CreateDirectory(str);
                }
                // Saves the in-memory document and overwrites any earlier copy, so the viewer
                // shows what was loaded, not the missing original.
                this.document.Save(aFilePath);
                this.ejecutaVisorXML(aFilePath);
            }
        }

        private void ejecutaVisorXML(string aFilePath)
        {
            // A bare file name is opened through its shell association, so the program registered
            // for .xml files is what shows it.
            if (Environment.OSVersion.Platform == PlatformID.Unix)
            {
                // Mono's shell execute finds xdg-open but then gives up (Mono 6.8), so the desktop's
                // association is asked for directly.
                Process.Start("xdg-open", "\"" + aFilePath + "\"")?.Dispose();
                // Returning here keeps the shell-association start below from also running.
                return;
            }
            // Disposing the Process object releases only this handle, and the started viewer keeps
            // running.
            using (Process visor = new Process { StartInfo = { FileName = aFilePath } })
            {
                visor.Start();
            }
        }

        /// <summary>
        /// Releases the designer's component container before the DockContent base disposes the
        /// window and its controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds a frame of white side panels around nested docked panels: a title and RFC header,
        /// a blue block with the period, request type and order number, the grid, and a footer with
        /// the version. The grid's seven columns are added in the order Poliza, Fecha, UUID, RFC,
        /// MontoTotal, Moneda, TipoCambio, which the row arrays in LoadData and the indexes in
        /// inicializaTabla depend on. Because LoadData stores strings, the N2 and C4 formats on the
        /// amount and rate columns do not reformat them, so the helper formatters alone decide the
        /// shown text.
        /// </summary>
        private void InitializeComponent()
        {
            DataGridViewCellStyle headerStyle = new DataGridViewCellStyle();
            DataGridViewCellStyle rowHeaderStyle = new DataGridViewCellStyle();
            DataGridViewCellStyle fechaStyle = new DataGridViewCellStyle();
            DataGridViewCellStyle uuidStyle = new DataGridViewCellStyle();
            DataGridViewCellStyle rfcStyle = new DataGridViewCellStyle();
            DataGridViewCellStyle montoStyle = new DataGridViewCellStyle();
            DataGridViewCellStyle monedaStyle = new DataGridViewCellStyle();
            DataGridViewCellStyle tipoCambioStyle = new DataGridViewCellStyle();
            this.label9 = new Label();
            this.panel10 = new Panel();
            this.lblRFC = new Label();
            this.lblTipoSolicitud = new Label();
            this.lblPeriodo = new Label();
            this.panel9 = new Panel();
            this.lblNumOrden = new Label();
            this.panel8 = new Panel();
            this.label1 = new Label();
            this.gridDatos = new DataGridView();
            this.Poliza = new DataGridViewTextBoxColumn();
            this.Fecha = new DataGridViewTextBoxColumn();
            this.UUID = new DataGridViewTextBoxColumn();
            this.RFC = new DataGridViewTextBoxColumn();
            this.MontoTotal = new DataGridViewTextBoxColumn();
            this.Moneda = new DataGridViewTextBoxColumn();
            this.TipoCambio = new DataGridViewTextBoxColumn();
            this.panel6 = new Panel();
            this.panel7 = new Panel();
            this.panel12 = new Panel();
            this.panel11 = new Panel();
            this.tableLayoutPanel1 = new TableLayoutPanel();
            this.label2 = new Label();
            this.label3 = new Label();
            this.dockPanel1 = new DockPanel();
            this.lblVersion = new Label();
            this.panel5 = new Panel();
            this.lblContpaq = new Label();
            this.lblContabilidad = new Label();
            this.panel4 = new Panel();
            this.panel13 = new Panel();
            this.btnXML = new Button();
            this.panel14 = new Panel();
            this.panel2 = new Panel();
            this.panel3 = new Panel();
            this.panel1 = new Panel();
            this.panel10.SuspendLayout();
            this.panel9.SuspendLayout();
            this.panel8.SuspendLayout();
            ((ISupportInitialize)(this.gridDatos)).BeginInit();
            this.panel6.SuspendLayout();
            this.panel7.SuspendLayout();
            this.panel11.SuspendLayout();
            this.tableLayoutPanel1.SuspendLayout();
            this.panel5.SuspendLayout();
            this.panel4.SuspendLayout();
            this.panel14.SuspendLayout();
            this.panel2.SuspendLayout();
            this.SuspendLayout();
            // 
            // label9
            // 
            this.label9.Dock = DockStyle.Top;
            this.label9.Font = new Font("Arial", 15.75F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.label9.ForeColor = Color.RoyalBlue;
            this.label9.Location = new Point(0, 0);
            this.label9.Name = "label9";
            this.label9.Size = new Size(828, 30);
            this.label9.TabIndex = 0;
            this.label9.Text = "Auxiliar de Folios";
            this.label9.TextAlign = ContentAlignment.MiddleCenter;
            // 
            // panel10
            // 
            this.panel10.BackColor = Color.White;
            this.panel10.Controls.Add(this.lblRFC);
            this.panel10.Controls.Add(this.label9);
            this.panel10.Dock = DockStyle.Top;
            this.panel10.Location = new Point(0, 0);
            this.panel10.Name = "panel10";
            this.panel10.Size = new Size(828, 91);
            this.panel10.TabIndex = 0;
            // 
            // lblRFC
            // 
            this.lblRFC.Dock = DockStyle.Top;
            this.lblRFC.Font = new Font("Arial", 15.75F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.lblRFC.ForeColor = Color.Black;
            this.lblRFC.Location = new Point(0, 30);
            this.lblRFC.Name = "lblRFC";
            this.lblRFC.Size = new Size(828, 30);
            this.lblRFC.TabIndex = 1;
            this.lblRFC.Text = "RFC:";
            this.lblRFC.TextAlign = ContentAlignment.MiddleCenter;
            // 
            // lblTipoSolicitud
            // 
            this.lblTipoSolicitud.AutoSize = true;
            this.lblTipoSolicitud.Font = new Font("Arial", 14.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.lblTipoSolicitud.Location = new Point(24, 59);
            this.lblTipoSolicitud.Name = "lblTipoSolicitud";
            this.lblTipoSolicitud.Size = new Size(156, 22);
            this.lblTipoSolicitud.TabIndex = 1;
            this.lblTipoSolicitud.Text = "Tipo de Solicitud:";
            // 
            // lblPeriodo
            // 
            this.lblPeriodo.AutoSize = true;
            this.lblPeriodo.Font = new Font("Arial", 14.25F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.lblPeriodo.Location = new Point(24, 21);
            this.lblPeriodo.Name = "lblPeriodo";
            this.lblPeriodo.Size = new Size(90, 22);
            this.lblPeriodo.TabIndex = 0;
            this.lblPeriodo.Text = "Periodo:";
            // 
            // panel9
            // 
            this.panel9.BackColor = Color.LightSkyBlue;
            this.panel9.BorderStyle = BorderStyle.FixedSingle;
            this.panel9.Controls.Add(this.lblNumOrden);
            this.panel9.Controls.Add(this.lblTipoSolicitud);
            this.panel9.Controls.Add(this.lblPeriodo);
            this.panel9.Dock = DockStyle.Top;
            this.panel9.ForeColor = Color.Black;
            this.panel9.Location = new Point(0, 91);
            this.panel9.Name = "panel9";
            this.panel9.Size = new Size(828, 107);
            this.panel9.TabIndex = 1;
            // 
            // lblNumOrden
            // 
            this.lblNumOrden.AutoSize = true;
            this.lblNumOrden.Font = new Font("Arial", 14.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.lblNumOrden.Location = new Point(410, 59);
            this.lblNumOrden.Name = "lblNumOrden";
            this.lblNumOrden.Size = new Size(165, 22);
            this.lblNumOrden.TabIndex = 2;
            this.lblNumOrden.Text = "No Orden/Trámite:";
            // 
            // panel8
            // 
            this.panel8.BackColor = Color.White;
            this.panel8.Controls.Add(this.panel9);
            this.panel8.Controls.Add(this.panel10);
            this.panel8.Dock = DockStyle.Top;
            this.panel8.Location = new Point(0, 0);
            this.panel8.Name = "panel8";
            this.panel8.Size = new Size(828, 243);
            this.panel8.TabIndex = 4;
            // 
            // label1
            // 
            this.label1.Dock = DockStyle.Fill;
            this.label1.Font = new Font("Arial", 14.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.label1.Location = new Point(0, 0);
            this.label1.Name = "label1";
            this.label1.Size = new Size(828, 29);
            this.label1.TabIndex = 0;
            this.label1.Text = "Datos de la Póliza";
            this.label1.TextAlign = ContentAlignment.MiddleCenter;
            // 
            // gridDatos
            // 
            this.gridDatos.AllowUserToAddRows = false;
            this.gridDatos.AllowUserToDeleteRows = false;
            this.gridDatos.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
            this.gridDatos.BackgroundColor = Color.White;
            headerStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
            headerStyle.BackColor = Color.LightSkyBlue;
            headerStyle.Font = new Font("Arial", 12F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            headerStyle.ForeColor = Color.White;
            headerStyle.SelectionBackColor = Color.White;
            headerStyle.SelectionForeColor = Color.White;
            headerStyle.WrapMode = DataGridViewTriState.True;
            this.gridDatos.ColumnHeadersDefaultCellStyle = headerStyle;
            this.gridDatos.ColumnHeadersHeight = 24;
            this.gridDatos.Columns.AddRange(new DataGridViewColumn[] {
                this.Poliza,
                this.Fecha,
                this.UUID,
                this.RFC,
                this.MontoTotal,
                this.Moneda,
                this.TipoCambio});
            this.gridDatos.Dock = DockStyle.Fill;
            this.gridDatos.EnableHeadersVisualStyles = false;
            this.gridDatos.GridColor = Color.White;
            this.gridDatos.Location = new Point(0, 40);
            this.gridDatos.Name = "gridDatos";
            this.gridDatos.ReadOnly = true;
            rowHeaderStyle.Alignment = DataGridViewContentAlignment.MiddleLeft;
            rowHeaderStyle.BackColor = Color.White;
            rowHeaderStyle.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            rowHeaderStyle.ForeColor = SystemColors.WindowText;
            rowHeaderStyle.SelectionBackColor = SystemColors.Highlight;
            rowHeaderStyle.SelectionForeColor = SystemColors.HighlightText;
            rowHeaderStyle.WrapMode = DataGridViewTriState.True;
            this.gridDatos.RowHeadersDefaultCellStyle = rowHeaderStyle;
            this.gridDatos.RowHeadersWidth = 4;
            this.gridDatos.RowTemplate.DefaultCellStyle.NullValue = null;
            this.gridDatos.RowTemplate.Resizable = DataGridViewTriState.True;
            this.gridDatos.Size = new Size(828, 309);
            this.gridDatos.TabIndex = 3;
            // 
            // Poliza
            // 
            this.Poliza.FillWeight = 71.06598F;
            this.Poliza.HeaderText = "Póliza";
            this.Poliza.Name = "Poliza";
            this.Poliza.ReadOnly = true;
            // 
            // Fecha
            // 
            fechaStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
            fechaStyle.NullValue = "0";
            this.Fecha.DefaultCellStyle = fechaStyle;
            this.Fecha.FillWeight = 104.8224F;
            this.Fecha.HeaderText = "Fecha";
            this.Fecha.Name = "Fecha";
            this.Fecha.ReadOnly = true;
            // 
            // UUID
            // 
            uuidStyle.Alignment = DataGridViewContentAlignment.MiddleLeft;
            uuidStyle.NullValue = "0";
            this.UUID.DefaultCellStyle = uuidStyle;
            this.UUID.FillWeight = 104.8224F;
            this.UUID.HeaderText = "UUID/Número Factura Extranjera";
            this.UUID.Name = "UUID";
            this.UUID.ReadOnly = true;
            // 
            // RFC
            // 
            rfcStyle.Alignment = DataGridViewContentAlignment.MiddleLeft;
            rfcStyle.NullValue = "0";
            this.RFC.DefaultCellStyle = rfcStyle;
            this.RFC.FillWeight = 104.8224F;
            this.RFC.HeaderText = "RFC/TaxID";
            this.RFC.Name = "RFC";
            this.RFC.ReadOnly = true;
            // 
            // MontoTotal
            // 
            montoStyle.Alignment = DataGridViewContentAlignment.MiddleRight;
            montoStyle.Format = "N2";
            montoStyle.NullValue = "0";
            this.MontoTotal.DefaultCellStyle = montoStyle;
            this.MontoTotal.FillWeight = 104.8224F;
            this.MontoTotal.HeaderText = "Monto Total";
            this.MontoTotal.Name = "MontoTotal";
            this.MontoTotal.ReadOnly = true;
            // 
            // Moneda
            // 
            monedaStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
            this.Moneda.DefaultCellStyle = monedaStyle;
            this.Moneda.FillWeight = 104.8224F;
            this.Moneda.HeaderText = "Moneda";
            this.Moneda.Name = "Moneda";
            this.Moneda.ReadOnly = true;
            // 
            // TipoCambio
            // 
            tipoCambioStyle.Alignment = DataGridViewContentAlignment.MiddleRight;
            tipoCambioStyle.Format = "C4";
            tipoCambioStyle.NullValue = "0.0000";
            this.TipoCambio.DefaultCellStyle = tipoCambioStyle;
            this.TipoCambio.FillWeight = 104.8224F;
            this.TipoCambio.HeaderText = "Tipo Cambio";
            this.TipoCambio.Name = "TipoCambio";
            this.TipoCambio.ReadOnly = true;
            // 
            // panel6
            // 
            this.panel6.Controls.Add(this.panel7);
            this.panel6.Controls.Add(this.panel8);
            this.panel6.Dock = DockStyle.Fill;
            this.panel6.Location = new Point(90, 90);
            this.panel6.Name = "panel6";
            this.panel6.Size = new Size(828, 592);
            this.panel6.TabIndex = 13;
            // 
            // panel7
            // 
            this.panel7.BackColor = Color.White;
            this.panel7.Controls.Add(this.gridDatos);
            this.panel7.Controls.Add(this.panel12);
            this.panel7.Controls.Add(this.panel11);
            this.panel7.Dock = DockStyle.Fill;
            this.panel7.Location = new Point(0, 243);
            this.panel7.Name = "panel7";
            this.panel7.Size = new Size(828, 349);
            this.panel7.TabIndex = 0;
            // 
            // panel12
            // 
            this.panel12.BackColor = Color.White;
            this.panel12.Dock = DockStyle.Top;
            this.panel12.Location = new Point(0, 29);
            this.panel12.Name = "panel12";
            this.panel12.Size = new Size(828, 11);
            this.panel12.TabIndex = 2;
            // 
            // panel11
            // 
            this.panel11.BackColor = Color.Gainsboro;
            this.panel11.Controls.Add(this.tableLayoutPanel1);
            this.panel11.Controls.Add(this.label1);
            this.panel11.Dock = DockStyle.Top;
            this.panel11.Location = new Point(0, 0);
            this.panel11.Name = "panel11";
            this.panel11.Size = new Size(828, 29);
            this.panel11.TabIndex = 1;
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.tableLayoutPanel1.BackColor = Color.LightGray;
            this.tableLayoutPanel1.CellBorderStyle = TableLayoutPanelCellBorderStyle.Single;
            this.tableLayoutPanel1.ColumnCount = 2;
            this.tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 33.01088F));
            this.tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 66.98912F));
            this.tableLayoutPanel1.Controls.Add(this.label2, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.label3, 1, 0);
            this.tableLayoutPanel1.Dock = DockStyle.Fill;
            this.tableLayoutPanel1.ForeColor = SystemColors.ActiveCaptionText;
            this.tableLayoutPanel1.GrowStyle = TableLayoutPanelGrowStyle.FixedSize;
            this.tableLayoutPanel1.Location = new Point(0, 0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 1;
            this.tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            this.tableLayoutPanel1.Size = new Size(828, 29);
            this.tableLayoutPanel1.TabIndex = 3;
            this.tableLayoutPanel1.Tag = "";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Dock = DockStyle.Fill;
            this.label2.Font = new Font("Arial", 12F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.label2.Location = new Point(4, 1);
            this.label2.Name = "label2";
            this.label2.Size = new Size(266, 27);
            this.label2.TabIndex = 3;
            this.label2.Text = "Datos de la Póliza";
            this.label2.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Dock = DockStyle.Fill;
            this.label3.Font = new Font("Arial", 12F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.label3.Location = new Point(277, 1);
            this.label3.Name = "label3";
            this.label3.Size = new Size(547, 27);
            this.label3.TabIndex = 4;
            this.label3.Text = "Datos del Comprobante";
            this.label3.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // dockPanel1
            // 
            this.dockPanel1.Location = new Point(795, 22);
            this.dockPanel1.Name = "dockPanel1";
            this.dockPanel1.Size = new Size(200, 100);
            this.dockPanel1.TabIndex = 1;
            // 
            // lblVersion
            // 
            this.lblVersion.Dock = DockStyle.Left;
            this.lblVersion.Font = new Font("Arial", 14.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.lblVersion.Location = new Point(0, 0);
            this.lblVersion.Name = "lblVersion";
            this.lblVersion.Size = new Size(360, 47);
            this.lblVersion.TabIndex = 0;
            this.lblVersion.Text = "Versión del Comprobante: ";
            this.lblVersion.TextAlign = ContentAlignment.BottomLeft;
            // 
            // panel5
            // 
            this.panel5.BackColor = Color.White;
            this.panel5.Controls.Add(this.dockPanel1);
            this.panel5.Controls.Add(this.lblVersion);
            this.panel5.Dock = DockStyle.Bottom;
            this.panel5.Location = new Point(90, 682);
            this.panel5.Name = "panel5";
            this.panel5.Size = new Size(828, 47);
            this.panel5.TabIndex = 12;
            // 
            // lblContpaq
            // 
            this.lblContpaq.AutoSize = true;
            this.lblContpaq.Dock = DockStyle.Right;
            this.lblContpaq.Font = new Font("Arial", 14.25F, FontStyle.Bold | FontStyle.Italic, GraphicsUnit.Point, ((byte)(0)));
            this.lblContpaq.ForeColor = Color.MediumBlue;
            this.lblContpaq.Location = new Point(564, 0);
            this.lblContpaq.Name = "lblContpaq";
            this.lblContpaq.Size = new Size(112, 23);
            this.lblContpaq.TabIndex = 1;
            this.lblContpaq.Text = "CONTPAQi";
            // 
            // lblContabilidad
            // 
            this.lblContabilidad.AutoSize = true;
            this.lblContabilidad.Dock = DockStyle.Right;
            this.lblContabilidad.Font = new Font("Arial", 14.25F, FontStyle.Italic, GraphicsUnit.Point, ((byte)(0)));
            this.lblContabilidad.ForeColor = Color.DodgerBlue;
            this.lblContabilidad.Location = new Point(676, 0);
            this.lblContabilidad.Name = "lblContabilidad";
            this.lblContabilidad.Size = new Size(152, 23);
            this.lblContabilidad.TabIndex = 0;
            this.lblContabilidad.Text = "CONTABILIDAD";
            // 
            // panel4
            // 
            this.panel4.BackColor = Color.White;
            this.panel4.Controls.Add(this.lblContpaq);
            this.panel4.Controls.Add(this.lblContabilidad);
            this.panel4.Dock = DockStyle.Top;
            this.panel4.Location = new Point(90, 54);
            this.panel4.Name = "panel4";
            this.panel4.Size = new Size(828, 36);
            this.panel4.TabIndex = 11;
            // 
            // panel13
            // 
            this.panel13.BackColor = Color.White;
            this.panel13.Dock = DockStyle.Top;
            this.panel13.Location = new Point(0, 0);
            this.panel13.Name = "panel13";
            this.panel13.Size = new Size(828, 10);
            this.panel13.TabIndex = 0;
            // 
            // btnXML
            // 
            this.btnXML.BackColor = Color.White;
            this.btnXML.Dock = DockStyle.Right;
            this.btnXML.Location = new Point(753, 0);
            this.btnXML.Name = "btnXML";
            this.btnXML.Size = new Size(75, 36);
            this.btnXML.TabIndex = 0;
            this.btnXML.Text = "Ver XML";
            this.btnXML.UseVisualStyleBackColor = false;
            this.btnXML.Click += new EventHandler(this.btnXML_Click);
            // 
            // panel14
            // 
            this.panel14.BackColor = Color.White;
            this.panel14.Controls.Add(this.btnXML);
            this.panel14.Dock = DockStyle.Top;
            this.panel14.Location = new Point(0, 10);
            this.panel14.Name = "panel14";
            this.panel14.Size = new Size(828, 36);
            this.panel14.TabIndex = 1;
            // 
            // panel2
            // 
            this.panel2.BackColor = Color.White;
            this.panel2.Controls.Add(this.panel14);
            this.panel2.Controls.Add(this.panel13);
            this.panel2.Dock = DockStyle.Top;
            this.panel2.Location = new Point(90, 0);
            this.panel2.Name = "panel2";
            this.panel2.Size = new Size(828, 54);
            this.panel2.TabIndex = 10;
            // 
            // panel3
            // 
            this.panel3.BackColor = Color.White;
            this.panel3.Dock = DockStyle.Right;
            this.panel3.Location = new Point(918, 0);
            this.panel3.Name = "panel3";
            this.panel3.Size = new Size(90, 729);
            this.panel3.TabIndex = 9;
            // 
            // panel1
            // 
            this.panel1.BackColor = Color.White;
            this.panel1.Dock = DockStyle.Left;
            this.panel1.Location = new Point(0, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new Size(90, 729);
            this.panel1.TabIndex = 8;
            // 
            // FrmAuxFolios
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(1008, 729);
            this.Controls.Add(this.panel6);
            this.Controls.Add(this.panel5);
            this.Controls.Add(this.panel4);
            this.Controls.Add(this.panel2);
            this.Controls.Add(this.panel3);
            this.Controls.Add(this.panel1);
            this.Name = "FrmAuxFolios";
            this.Text = "Vista Preliminar";
            this.panel10.ResumeLayout(false);
            this.panel9.ResumeLayout(false);
            this.panel9.PerformLayout();
            this.panel8.ResumeLayout(false);
            ((ISupportInitialize)(this.gridDatos)).EndInit();
            this.panel6.ResumeLayout(false);
            this.panel7.ResumeLayout(false);
            this.panel11.ResumeLayout(false);
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            this.panel5.ResumeLayout(false);
            this.panel4.ResumeLayout(false);
            this.panel4.PerformLayout();
            this.panel14.ResumeLayout(false);
            this.panel2.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
