using System;
using System.Collections.Generic;

namespace ADD.DocsViewer.XmlData.Factura33
{
    /// <summary>
    /// Concepto del comprobante
    /// </summary>
    public class Concepto
    {
        #region ATRIBUTOS

        /// <summary>
        /// Lista de Translados (Impuesto Trasladado)
        /// </summary>
        private List<Translado> _ltranslados;
        /// <summary>
        /// Lista de retenciones
        /// </summary>
        private List<RetencionesConcepto> _lretenciones;
        #endregion

        #region CONSTRUCTOR
        public Concepto()
        {
            // Every text field starts as an empty string, so a line item read without an attribute
            // shows blank instead of causing a null reference when displayed or concatenated.
            _claveProdServ = String.Empty;
            _noIdentificacion = String.Empty;
            _cantidad = String.Empty;
            _claveUnidad = String.Empty;
            _unidad = String.Empty;
            _descripcion = String.Empty;
            _valorUnitario = String.Empty;
            _importe = String.Empty;
            // Both tax lists start empty, not null, so callers can add to them or loop over them
            // without a null check; an item with no taxes keeps a count of zero.
            _ltranslados = new List<Translado>();
            _lretenciones = new List<RetencionesConcepto>();
            _objetoImp = String.Empty;
        }

        #endregion

        #region Publicos

        /// <summary>
        /// Clave del producto o servicio
        /// </summary>
        private string _claveProdServ;
        /// <summary>
        /// Clave del producto o servicio
        /// </summary>
        public string ClaveProdServ
        {
            get { return _claveProdServ; }
            set { _claveProdServ = value; }
        }
        /// <summary>
        /// Identificador del servicio o producto
        /// </summary>
        private string _noIdentificacion;
        /// <summary>
        /// Identificador del servicio o producto
        /// </summary>
        public string NoIdentificacion
        {
            get { return _noIdentificacion; }
            set { _noIdentificacion = value; }
        }
        /// <summary>
        /// Cantidad de productos
        /// </summary>
        private string _cantidad;
        /// <summary>
        /// Cantidad de productos
        /// </summary>
        public string Cantidad
        {
            get { return _cantidad; }
            set { _cantidad = value; }
        }
        /// <summary>
        /// Clave de unidad
        /// </summary>
        private string _claveUnidad;
        /// <summary>
        /// Clave de unidad
        /// </summary>
        public string ClaveUnidad
        {
            get { return _claveUnidad; }
            set { _claveUnidad = value; }
        }
        /// <summary>
        /// Unidad de medida
        /// </summary>
        private string _unidad;
        /// <summary>
        /// Unidad de medida
        /// </summary>
        public string Unidad
        {
            get { return _unidad; }
            set { _unidad = value; }
        }
        /// <summary>
        /// Descripción del producto o servicio
        /// </summary>
        private string _descripcion;
        /// <summary>
        /// Descripción del producto o servicio
        /// </summary>
        public string Descripcion
        {
            get { return _descripcion; }
            set { _descripcion = value; }
        }
        /// <summary>
        /// Precio unitario
        /// </summary>
        private string _valorUnitario;
        /// <summary>
        /// Precio unitario
        /// </summary>
        public string ValorUnitario
        {
            // Amounts are kept as the text read from the XML, not as numbers, so they are shown
            // exactly as written; any arithmetic must parse them first.
            get { return _valorUnitario; }
            set { _valorUnitario = value; }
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
        /// <summary>
        /// Impuesto trasladado
        /// </summary>
        public List<Translado> LTranslados
        {
            // The setter replaces the whole list and accepts null, which would undo the empty-list
            // guarantee the constructor gives.
            get { return _ltranslados; }
            set { _ltranslados = value; }
        }
        /// <summary>
        /// Retenciones
        /// </summary>
        public List<RetencionesConcepto> LRetenciones
        {
            get { return _lretenciones; }
            set { _lretenciones = value; }
        }

        /// <summary>
        /// Unlike the other text fields, the constructor never sets this one, so it stays null
        /// until assigned and callers must handle null here.
        /// </summary>
        private string _descuento;

        public string Descuento
        {
            get { return _descuento; }
            set { _descuento = value; }
        }

        private string _objetoImp;

        public string ObjetoImp
        {
            get { return _objetoImp; }
            set { _objetoImp = value; }
        }

        #endregion
    }
}
