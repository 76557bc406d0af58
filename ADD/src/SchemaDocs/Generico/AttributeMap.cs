using System;

namespace ADD.SchemaDocs.Generico
{
    /// <summary>
    /// Mapeo de los atributos del documento (CFDI)
    /// </summary>
    public class AttributeMap
    {
        /// <summary>
        /// Text fields start empty and Orden starts at zero, so a map entry that never gets an
        /// order value sorts with every other zero entry and their relative order is not fixed by
        /// this class.
        /// </summary>
        public AttributeMap()
        {
            _path = String.Empty;
            _source = String.Empty;
            _controlName = String.Empty;
            _container = String.Empty;
            _orden = 0;
            _etiqueta = String.Empty;
            _valor = String.Empty;
        }
        /// <summary>
        /// Ruta xpath del atributo en el docto XML
        /// </summary>
        private string _path;
        /// <summary>
        /// Ruta xpath del atributo en el docto XML
        /// </summary>
        public string Path
        {
            // Holds the XPath used to find the attribute; an empty path means no location has been
            // set.
            get { return _path; }
            set { _path = value; }
        }
        /// <summary>
        /// Nombre del campo en el documento Xml (noCertificado, fecha, etc)
        /// </summary>
        private string _source;
        /// <summary>
        /// Nombre del campo en el documento Xml (noCertificado, fecha, etc)
        /// </summary>
        public string Source
        {
            get { return _source; }
            set { _source = value; }
        }
        /// <summary>
        /// Nombre del control que mostrará la información (txtVersion, txtEmisorRfc, etc)
        /// </summary>
        private string _controlName;
        /// <summary>
        /// Nombre del control que mostrará la información (txtVersion, txtEmisorRfc, etc)
        /// </summary>
        public string ControlName
        {
            // Matched by name against a form control, so a misspelled name fails to link that
            // field to a control.
            get { return _controlName; }
            set { _controlName = value; }
        }
        /// <summary>
        /// Grupos que indican a que sección de la factura perteneces (emisor, receptor, totales, etc)
        /// </summary>
        private string _container;
        /// <summary>
        /// Grupos que indican a que sección de la factura perteneces (emisor, receptor, totales, etc)
        /// </summary>
        public string Container
        {
            get { return _container; }
            set { _container = value; }
        }
        /// <summary>
        /// Orden de impresión en el reporte
        /// </summary>
        private int _orden;
        /// <summary>
        /// Orden de impresión en el reporte
        /// </summary>
        public int Orden
        {
            // Sets the print position in the report; lower values print first when entries are
            // sorted by this value, and duplicate values are not rejected here.
            get { return _orden; }
            set { _orden = value; }
        }
        /// <summary>
        /// Etiqueta del control
        /// </summary>
        private string _etiqueta;
        /// <summary>
        /// Etiqueta del control
        /// </summary>
        public string Etiqueta
        {
            get { return _etiqueta; }
            set { _etiqueta = value; }
        }
        /// <summary>
        /// Valor del control
        /// </summary>
        private string _valor;
        /// <summary>
        /// Valor del control
        /// </summary>
        public string Valor
        {
            // Holds the text taken from the XML for display; it starts empty and is not tied to
            // Path or Source by this class.
            get { return _valor; }
            set { _valor = value; }
        }
    }
}
