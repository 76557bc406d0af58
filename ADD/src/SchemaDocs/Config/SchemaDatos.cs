using Newtonsoft.Json;
using System.Collections.Generic;

namespace ADD.SchemaDocs.Config
{
    /// <summary>
    /// Esquema de configuración para cada contenido del documento
    /// </summary>
    public class SchemaDatos
    {
        /// <summary>
        /// The defaults are false and zero, so a field that leaves out "visible" is hidden. An
        /// "order" or "padreid" value that is absent reads as 0.
        /// </summary>
        private int _padreId;
        private string _label;
        private string _atributo;
        private string _agrupadorEtiqueta;
        private bool _repetible;
        private bool _etiqueta;
        private bool _visible;
        private string _procesa;
        private string _estilo;
        private List<SchemaDatosConcatena> _concatena;
        private bool _claveValor;
        private string _key;
        private int _tamano;
        private int _order;
        private string _format;
        private List<SchemaDatosOperacion> _operacion;

        /// <summary>
        /// Constructor
        /// </summary>
        public SchemaDatos()
        {
            _padreId = 0;
            _label = string.Empty;
            _atributo = string.Empty;
            _agrupadorEtiqueta = string.Empty;
            _repetible = false;
            _etiqueta = false;
            _visible = false;
            _procesa = string.Empty;
            _estilo = string.Empty;
            _concatena = new List<SchemaDatosConcatena>();
            _claveValor = false;
            _key = string.Empty;
            _tamano = 0;
            _format = string.Empty;
            _operacion = new List<SchemaDatosOperacion>();
            _order = 0;
        }

        /// <summary>
        /// ID al que pertenece el dato en el contenedor 
        /// </summary>
        [JsonProperty("padreid")]
        public int PadreId
        {
            // This is matched against a container ID. A value of 0 is also the default when the
            // key is missing.
            get { return _padreId; }
            set { _padreId = value; }
        }

        /// <summary>
        /// Valor del titulo del dato
        /// </summary>
        [JsonProperty("label")]
        public string Label
        {
            get { return _label; }
            set { _label = value; }
        }

        /// <summary>
        /// Atributo de el cual recuperar el valor
        /// </summary>
        [JsonProperty("atributo")]
        public string Atributo
        {
            get { return _atributo; }
            set { _atributo = value; }
        }

        /// <summary>
        /// Etiqueta para agrupar valores
        /// </summary>
        [JsonProperty("agrupadoretiqueta")]
        public string AgrupadorEtiqueta
        {
            get { return _agrupadorEtiqueta; }
            set { _agrupadorEtiqueta = value; }
        }

        /// <summary>
        /// Poner etiquetas repetibles
        /// </summary>
        [JsonProperty("repetible")]
        public bool Repetible
        {
            get { return _repetible; }
            set { _repetible = value; }
        }

        /// <summary>
        /// Agrupador de las etiquetas
        /// </summary>
        [JsonProperty("etiqueta")]
        public bool Etiqueta
        {
            get { return _etiqueta; }
            set { _etiqueta = value; }
        }

        /// <summary>
        /// Saber si se va a mostrar o no en el documento
        /// </summary>
        [JsonProperty("visible")]
        public bool Visible
        {
            get { return _visible; }
            set { _visible = value; }
        }

        /// <summary>
        /// Generar operaciones sobre el dato
        /// </summary>
        [JsonProperty("procesa")]
        public string Procesa
        {
            get { return _procesa; }
            set { _procesa = value; }
        }

        /// <summary>
        /// Prefinir estilos de el dato (negritas, cursiva,...)
        /// </summary>
        [JsonProperty("estilo")]
        public string Estilo
        {
            get { return _estilo; }
            set { _estilo = value; }
        }

        /// <summary>
        /// Concatenar valores en base a los atributos
        /// </summary>
        [JsonProperty("concatena")]
        public List<SchemaDatosConcatena> Concatena
        {
            // These entries are kept in list order. An empty list means no joining is configured.
            get { return _concatena; }
            set { _concatena = value; }
        }

        /// <summary>
        /// Estructura de clave valor
        /// </summary>
        [JsonProperty("clavevalor")]
        public bool ClaveValor
        {
            get { return _claveValor; }
            set { _claveValor = value; }
        }

        /// <summary>
        /// Clave a mostar en el documento
        /// </summary>
        [JsonProperty("key")]
        public string Key
        {
            get { return _key; }
            set { _key = value; }
        }

        /// <summary>
        /// Tamaño maximo del campo
        /// </summary>
        [JsonProperty("tamano")]
        public int Tamano
        {
            // This is an int, unlike the containers' float Tamano. Zero is the default when the
            // key is absent.
            get { return _tamano; }
            set { _tamano = value; }
        }

        /// <summary>
        /// Orden en el que se debe de mostrar el dato
        /// </summary>
        [JsonProperty("order")]
        public int Order
        {
            // This uses the JSON key "order", while the containers use "orden". Both spellings
            // must match the JSON exactly.
            get { return _order; }
            set { _order = value; }
        }

        /// <summary>
        /// Formatear los datos a mostrar
        /// </summary>
        [JsonProperty("format")]
        public string Format
        {
            get { return _format; }
            set { _format = value; }
        }

        /// <summary>
        /// Realizar operaciones con los valores del dato
        /// </summary>
        [JsonProperty("operacion")]
        public List<SchemaDatosOperacion> Operacion
        {
            // The entries stay in JSON order and are not evaluated here. An empty list means no
            // operation.
            get { return _operacion; }
            set { _operacion = value; }
        }

    }
}
