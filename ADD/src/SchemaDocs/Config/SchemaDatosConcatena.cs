using Newtonsoft.Json;

namespace ADD.SchemaDocs.Config
{
    /// <summary>
    /// Concatenar valores
    /// </summary>
    public class SchemaDatosConcatena
    {
        /// <summary>
        /// Every part is a plain string, and an absent key leaves it empty.
        /// </summary>
        private string _separador;
        private string _valor;
        private string _key;
        private string _format;

        /// <summary>
        /// Constructor
        /// </summary>
        public SchemaDatosConcatena()
        {
            _separador = string.Empty;
            _valor = string.Empty;
            _key = string.Empty;
            _format = string.Empty;
        }

        /// <summary>
        /// Separador de los valores a mostrar
        /// </summary>
        [JsonProperty("separador")]
        public string Separador
        {
            get { return _separador; }
            set { _separador = value; }
        }

        /// <summary>
        /// Valor del dato a agregar si no existe el 
        /// </summary>
        [JsonProperty("valor")]
        public string Valor
        {
            // This is a fallback text used when the value does not exist.
            get { return _valor; }
            set { _valor = value; }
        }

        /// <summary>
        /// Atributo con el cual concatenar el valor
        /// </summary>
        [JsonProperty("key")]
        public string Key
        {
            get { return _key; }
            set { _key = value; }
        }

        /// <summary>
        /// Decimales en los que se mostrará el campo
        /// </summary>
        [JsonProperty("format")]
        public string Format
        {
            // This is stored as a string and not checked here, so any text is accepted.
            get { return _format; }
            set { _format = value; }
        }
    }
}
