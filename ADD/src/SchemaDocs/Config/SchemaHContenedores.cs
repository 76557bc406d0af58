using Newtonsoft.Json;

namespace ADD.SchemaDocs.Config
{
    /// <summary>
    /// This is a horizontal container. Unlike the vertical one, it can nest through PadreID and
    /// carries a type and a grouping flag.
    /// </summary>
    public class SchemaHContenedores
    {
        /// <summary>
        /// By default, visible is false, the size is 0 and the parent is 0. A container whose JSON
        /// leaves out these keys is hidden and has no width.
        /// </summary>
        private int _id;
        private int _padreId;
        private string _titulo;
        private bool _visible;
        private float _tamano;
        private int _orden;
        private string _estilo;
        private string _etiqueta;
        private string _tipo;
        private bool _agrupaDatos;

        public SchemaHContenedores()
        {
            _id = 0;
            _padreId = 0;
            _titulo = string.Empty;
            _visible = false;
            _tamano = 0.0f;
            _orden = 0;
            _estilo = string.Empty;
            _etiqueta = string.Empty;
            _tipo = string.Empty;
            _agrupaDatos = false;
        }

        /// <summary>
        /// Identificador del Contenedor
        /// </summary>
        [JsonProperty("id")]
        public int ID
        {
            get { return _id; }
            set { _id = value; }
        }

        /// <summary>
        /// Contenedor al pertence el contendor
        /// </summary>
        [JsonProperty("padreid")]
        public int PadreID
        {
            // A value of 0 is also the default when the key is absent, so a missing parent and an
            // explicit 0 cannot be told apart.
            get { return _padreId; }
            set { _padreId = value; }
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
            // This is a percentage of the parent container, or of the page when there is no
            // parent. For example, 50 inside a parent of 60% of the page gives 30% of the page.
            // The range is not checked here.
            get { return _tamano; }
            set { _tamano = value; }
        }

        /// <summary>
        /// Valor en el cual se ordenara el orden de aparición del contenedor
        /// </summary>
        [JsonProperty("orden")]
        public int Orden
        {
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
            // This is a string here, while SchemaDatos.Etiqueta is a bool. The JSON value types
            // must match each class.
            get { return _etiqueta; }
            set { _etiqueta = value; }
        }

        /// <summary>
        /// Especifica el tipo de contendor Titulo o Dato
        /// </summary>
        [JsonProperty("tipo")]
        public string Tipo
        {
            // This is free text, and values outside Titulo or Dato are not rejected.
            get { return _tipo; }
            set { _tipo = value; }
        }

        /// <summary>
        /// Agrupar los datos para un reporte tipo matriz
        /// </summary>
        [JsonProperty("agrupadatos")]
        public bool AgrupaDatos
        {
            get { return _agrupaDatos; }
            set { _agrupaDatos = value; }
        }
    }
}
