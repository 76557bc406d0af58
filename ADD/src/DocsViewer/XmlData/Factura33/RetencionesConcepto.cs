using System;

namespace ADD.DocsViewer.XmlData.Factura33
{
    /// <summary>
    /// Retenciones del concepto
    /// </summary>
    public class RetencionesConcepto
    {
        public RetencionesConcepto()
        {
            // Fields start as empty strings so a withholding that lacks an attribute displays
            // blank instead of null.
            _base = String.Empty;
            _impuesto = String.Empty;
            _tipoFactor = String.Empty;
            _tasaOCuota = String.Empty;
            _importe = String.Empty;
        }
        /// <summary>
        /// Monto de la base
        /// </summary>
        private string _base;
        /// <summary>
        /// Monto de la base
        /// </summary>
        public string Base
        {
            get { return _base; }
            set { _base = value; }
        }
        /// <summary>
        /// Impuesto (002=Impuestos trasladados)
        /// </summary>
        private string _impuesto;
        /// <summary>
        /// Impuesto (002=Impuestos trasladados)
        /// </summary>
        public string Impuesto
        {
            // The tax code is kept as plain text and is not checked against any list of valid
            // values.
            get { return _impuesto; }
            set { _impuesto = value; }
        }
        /// <summary>
        /// Tipo de factor Tasa (IVA)
        /// </summary>
        private string _tipoFactor;
        /// <summary>
        /// Tipo de factor Tasa (IVA)
        /// </summary>
        public string TipoFactor
        {
            get { return _tipoFactor; }
            set { _tipoFactor = value; }
        }
        /// <summary>
        /// Tasa o Cuota
        /// </summary>
        private string _tasaOCuota;
        /// <summary>
        /// Tasa o Cuota
        /// </summary>
        public string TasaOCuota
        {
            // The rate is stored as text as read, so "0.160000" and "0.16" stay distinct strings;
            // compare them numerically only after parsing.
            get { return _tasaOCuota; }
            set { _tasaOCuota = value; }
        }
        /// <summary>
        /// Importe
        /// </summary>
        private string _importe;
        /// <summary>
        /// Importe
        /// </summary>
        public string Importe
        {
            get { return _importe; }
            set { _importe = value; }
        }
    }
}
