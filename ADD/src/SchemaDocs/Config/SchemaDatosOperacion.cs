using Newtonsoft.Json;

namespace ADD.SchemaDocs.Config
{
    /// <summary>
    /// Para realizar operaciones con los valores del dato a mostrar
    /// </summary>
    public class SchemaDatosOperacion
    {
        /// <summary>
        /// Both the operand and the operator are strings, and nothing here checks the operator
        /// against a set. An empty operator is the default.
        /// </summary>
        private string _operador;
        private string _valor;
        private string _key;

        /// <summary>
        /// Constructor
        /// </summary>
        public SchemaDatosOperacion()
        {
            _operador = string.Empty;
            _valor = string.Empty;
            _key = string.Empty;
        }

        /// <summary>
        /// Operador a usar en la operacion (+, -, *, /, ...)
        /// </summary>
        [JsonProperty("operador")]
        public string Operador
        {
            get { return _operador; }
            set { _operador = value; }
        }

        /// <summary>
        /// Valor constante con el que realizar la operación
        /// </summary>
        [JsonProperty("valor")]
        public string Valor
        {
            // This constant is kept as text, and parsing it to a number is left to the reader of
            // this object.
            get { return _valor; }
            set { _valor = value; }
        }

        /// <summary>
        /// Atributo con el que realizar la operación
        /// </summary>
        [JsonProperty("key")]
        public string Key
        {
            get { return _key; }
            set { _key = value; }
        }
    }
}
