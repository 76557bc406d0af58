/*
 * Forms the root of a document layout configuration, the type ConfigLoader deserializes with
 * Json.NET from JSON text or from a stream. It carries the document type and title, two action
 * lists, and three nested lists: vertical containers, horizontal containers and the data entries
 * placed in them. Each list element is its own class mapped through JsonProperty names, so one
 * DeserializeObject call builds the whole tree.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace ADD.SchemaDocs.Config
{

    /// <summary>
    /// Esquema de configuración para el contenido de cualquier documento
    /// </summary>
    public class SchemaConfig
    {
        private string _tipoDocumento;
        private string _titulo;
        private List<string> _acciones;
        private List<string> _accionesscr;
        private string _vcomment;
        private List<SchemaVContenedores> _vcontenedor;
        private string _hcomment;
        private List<SchemaHContenedores> _hcontenedor;
        private string _dcomment;
        private List<SchemaDatos> _datos;

        /// <summary>
        /// Constructor
        /// </summary>
        public SchemaConfig()
        {
            // Lists start empty, so a JSON file that leaves out a section yields an empty list
            // rather than null and callers can iterate it directly. An explicit null in the JSON
            // still replaces the list with null.
            _tipoDocumento = string.Empty;
            _titulo = string.Empty;
            _acciones = new List<string>();
            _accionesscr = new List<string>();
            _vcomment = string.Empty;
            _vcontenedor = new List<SchemaVContenedores>();
            _hcomment = string.Empty;
            _hcontenedor = new List<SchemaHContenedores>();
            _dcomment = string.Empty;
            _datos = new List<SchemaDatos>();
        }

        /// <summary>
        /// Tipo de documento a mostrar
        /// </summary>
        [JsonProperty("tipodocumento")]
        public string TipoDocumento
        {
            get { return _tipoDocumento; }
            set { _tipoDocumento = value; }
        }

        /// <summary>
        /// Titulo descriptivo del documento
        /// </summary>
        [JsonProperty("titulo")]
        public string Titulo
        {
            get { return _titulo; }
            set { _titulo = value; }
        }

        [JsonProperty("acciones")]
        public List<string> Acciones
        {
            get { return _acciones; }
            set { _acciones = value; }
        }

        /// <summary>
        /// The property is read from and written to the JSON key accionessrc, which is spelled
        /// differently from the property name, so configuration files must use that key.
        /// </summary>
        [JsonProperty("accionessrc")]
        public List<string> AccionesScr
        {
            get { return _accionesscr; }
            set { _accionesscr = value; }
        }

        /// <summary>
        /// Configuracion de los contenedores verticales
        /// </summary>
        [JsonProperty("vcontenedores")]
        public List<SchemaVContenedores> VContenedor
        {
            get { return _vcontenedor; }
            set { _vcontenedor = value; }
        }

        /// <summary>
        /// Configuración de los contenedores horizontales
        /// </summary>
        [JsonProperty("hcontenedores")]
        public List<SchemaHContenedores> HContenedor
        {
            get { return _hcontenedor; }
            set { _hcontenedor = value; }
        }

        /// <summary>
        /// Configuacion de el contenido a mostrar en el documento
        /// </summary>
        [JsonProperty("datos")]
        public List<SchemaDatos> Datos
        {
            get { return _datos; }
            set { _datos = value; }
        }

    }
}
