using System.Collections.Generic;

namespace ADD.DocsViewer.XmlData.Factura33
{
    /// <summary>
    /// Conceptos del comprobante
    /// </summary>
    public class Conceptos
    {
        #region CONSTRUCTOR
        public Conceptos()
        {
            // The list starts empty so Clear and enumeration work on a new instance without a null
            // check.
            _lconceptos = new List<Concepto>();
        }
        #endregion
        #region ATRIBUTOS

        /// <summary>
        /// Lista de conceptos del comprobante fiscal
        /// </summary>
        private List<Concepto> _lconceptos;

        #endregion

        #region PUBLICOS
        /// <summary>
        /// Lista de conceptos del comprobante fiscal
        /// </summary>
        public List<Concepto> LConceptos
        {
            get { return _lconceptos; }
            set { _lconceptos = value; }
        }
        #endregion

        #region Funciones

        /// <summary>
        /// Clear empties the list in place, so any other reference to the same list also sees it
        /// empty; after LConceptos is set to null this call throws.
        /// </summary>
        public void Clear()
        {
            _lconceptos.Clear();
        }

        #endregion
    }
}
