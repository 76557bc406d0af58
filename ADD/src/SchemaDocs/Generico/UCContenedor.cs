/*
 * A transparent user control with no margin, designed at 352 by 24 pixels and scaled by font; it
 * adds no children or behaviour of its own, and Dispose releases the designer component container
 * only when one exists.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace ADD.SchemaDocs.Generico
{
    /// <summary>
    /// Contenedor horizontal de una tabla de documento: agrupa los UCDatos que ConfigureHContainers
    /// le agrega.
    /// </summary>
    public class UCContenedor : UserControl
    {
        private IContainer components;

        public UCContenedor()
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

        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // UCContenedor
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.BackColor = Color.Transparent;
            this.Margin = new Padding(0);
            this.Name = "UCContenedor";
            this.Size = new Size(352, 24);
            this.ResumeLayout(false);
        }
    }
}
