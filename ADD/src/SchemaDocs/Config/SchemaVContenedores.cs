using Newtonsoft.Json;

namespace ADD.SchemaDocs.Config
{
    /// <summary>
    /// Manejar los contenedores verticales del documento
    /// </summary>
    public class SchemaVContenedores
    {
        /// <summary>
        /// There is no parent field, so vertical containers cannot be nested in this model.
        /// </summary>
        private int _id;
        private string _titulo;
        private bool _visible;
        private float _tamano;
        private int _orden;
        private string _estilo;
        private string _etiqueta;

        /// <summary>
        /// Constructor
        /// </summary>
        public SchemaVContenedores()
        {
            // The defaults leave a container hidden and sized 0 unless the JSON sets "visible" and
            // "tamano".
            _id = 0;
            _titulo = string.Empty;
            _visible = false;
            _tamano = 0.0f;
            _orden = 0;
            _estilo = string.Empty;
            _etiqueta = string.Empty;
        }

        /// <summary>
        /// Identificador del contenedor
        /// </summary>
        [JsonProperty("id")]
        public int ID
        {
            get { return _id; }
            set { _id = value; }
        }

        /// <summary>
        /// Texto de titulo del contenedor
        /// </summary>
        [JsonProperty("titulo")]
        public string Titulo
        {
            get { return _titulo; }
            set { _titulo = value; }
        }

        /// <summary>
        /// Valor que especifica si el contenedor se visualizara en el catalogo
        /// </summary>
        [JsonProperty("visible")]
        public bool Visible
        {
            get { return _visible; }
            set { _visible = value; }
        }

        /// <summary>
        /// Valor correpondiente al tamaño de el contendor actual (expresados en %)
        /// y en medida del contenedor padre (si no es miembro de ningun otro contenedor toma como tamaño maximo de página)
        /// </summary>
        [JsonProperty("tamano")]
        public float Tamano
        {
            // This is a percentage of the parent, or of the page for a top-level container. For
            // example, 25 gives a quarter of the available width. Nothing here checks that sizes
            // stay within 0 to 100.
            get { return _tamano; }
            set { _tamano = value; }
        }

        /// <summary>
        /// Valor en el cual se ordenara el orden de aparición del contenedor
        /// </summary>
        [JsonProperty("orden")]
        public int Orden
        {
            // The sort order is not enforced to be unique. Containers with equal values keep
            // whatever order the consumer's sort gives them.
            get { return _orden; }
            set { _orden = value; }
        }

        /// <summary>
        /// Estilo para los textos de el contenedor
        /// </summary>
        [JsonProperty("estilo")]
        public string Estilo
        {
            get { return _estilo; }
            set { _estilo = value; }
        }

        /// <summary>
        /// Especificar si el contenedor muestra una etiqueta con su titulo
        /// </summary>
        [JsonProperty("etiqueta")]
        public string Etiqueta
        {
            get { return _etiqueta; }
            set { _etiqueta = value; }
        }

    }
}
