/*
 * Defines a read-only label and value row: two borderless TextBoxes inside a panel that fills the
 * control, with designer-visible properties that read and write their text, their visibility and
 * the panel border. A small ID and percentage data holder is declared alongside.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace ADD.SchemaDocs.Generico
{
    public class RowPorcentaje
    {
        public int ID { get; set; }
        public float Porcentaje { get; set; }
    }

    public class UCDatos : UserControl
    {
        #region Controles

        private IContainer components;
        public TextBox txtValor;
        public TextBox txtEtiqueta;
        public Panel panelUCDatos;

        #endregion

        #region Propiedades

        /// <summary>
        /// ReadOnly affects only the property grid; code can still set this, which replaces the
        /// label box text.
        /// </summary>
        [ReadOnly(true)]
        [Category("Datos")]
        [Browsable(true)]
        public string Etiqueta
        {
            set
            {
                this.txtEtiqueta.Text = value;
            }
            get
            {
                return this.txtEtiqueta.Text;
            }
        }

        [ReadOnly(true)]
        [Category("Datos")]
        [Browsable(true)]
        public string Valor
        {
            set
            {
                this.txtValor.Text = value;
            }
            get
            {
                return this.txtValor.Text;
            }
        }

        /// <summary>
        /// The setter shows or hides both boxes together, while the getter reports only the label's
        /// visibility.
        /// </summary>
        [Category("Datos")]
        [Browsable(true)]
        public bool MostrarEnPantalla
        {
            get
            {
                return this.txtEtiqueta.Visible;
            }
            set
            {
                this.txtEtiqueta.Visible = value;
                this.txtValor.Visible = value;
            }
        }

        /// <summary>
        /// Write-only: true draws a single-line border around the panel, false removes it.
        /// </summary>
        [Category("Datos")]
        [Browsable(true)]
        public bool MostraBorder
        {
            set
            {
                if (value)
                {
                    this.panelUCDatos.BorderStyle = BorderStyle.FixedSingle;
                }
                else
                {
                    this.panelUCDatos.BorderStyle = BorderStyle.None;
                }
            }
        }
        #endregion

        #region Constructor y Destructor

        public UCDatos()
        {
            InitializeComponent();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion

        #region Diseño

        /// <summary>
        /// Layout is suspended while the children are set up and resumed once at the end; the value
        /// box is anchored left and right so it stretches with the control's width, while the label
        /// keeps a fixed 172-pixel width starting at x 5.
        /// </summary>
        private void InitializeComponent()
        {
            this.panelUCDatos = new Panel();
            this.txtValor = new TextBox();
            this.txtEtiqueta = new TextBox();
            this.panelUCDatos.SuspendLayout();
            this.SuspendLayout();
            // 
            // panelUCDatos
            // 
            this.panelUCDatos.BackColor = Color.Transparent;
            this.panelUCDatos.Controls.Add(this.txtValor);
            this.panelUCDatos.Controls.Add(this.txtEtiqueta);
            this.panelUCDatos.Dock = DockStyle.Fill;
            this.panelUCDatos.Location = new Point(0, 0);
            this.panelUCDatos.Margin = new Padding(0);
            this.panelUCDatos.Name = "panelUCDatos";
            this.panelUCDatos.Size = new Size(352, 24);
            this.panelUCDatos.TabIndex = 0;
            // 
            // txtValor
            // 
            this.txtValor.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.txtValor.BackColor = Color.White;
            this.txtValor.BorderStyle = BorderStyle.None;
            this.txtValor.Location = new Point(180, 4);
            this.txtValor.Margin = new Padding(0);
            this.txtValor.Name = "txtValor";
            this.txtValor.ReadOnly = true;
            this.txtValor.Size = new Size(165, 13);
            this.txtValor.TabIndex = 1;
            this.txtValor.WordWrap = false;
            // 
            // txtEtiqueta
            // 
            this.txtEtiqueta.BackColor = Color.White;
            this.txtEtiqueta.BorderStyle = BorderStyle.None;
            this.txtEtiqueta.Location = new Point(5, 4);
            this.txtEtiqueta.Margin = new Padding(0);
            this.txtEtiqueta.Name = "txtEtiqueta";
            this.txtEtiqueta.ReadOnly = true;
            this.txtEtiqueta.Size = new Size(172, 13);
            this.txtEtiqueta.TabIndex = 2;
            // 
            // UCDatos
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.BackColor = Color.Transparent;
            this.Controls.Add(this.panelUCDatos);
            this.Margin = new Padding(0);
            this.Name = "UCDatos";
            this.Size = new Size(352, 24);
            this.panelUCDatos.ResumeLayout(false);
            this.panelUCDatos.PerformLayout();
            this.ResumeLayout(false);
        }

        #endregion
    }
}
