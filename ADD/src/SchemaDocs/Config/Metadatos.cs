/*
 * Holds a set of payroll-related metadata values that Json.NET fills from the JSON keys named in
 * each JsonProperty attribute. Every value is kept as a string, including the period bounds and
 * the payroll total, so no date or number parsing happens here and callers convert the text
 * themselves. The class does nothing beyond storing what the serializer or a caller assigns.
 */
using Newtonsoft.Json;

namespace ADD.SchemaDocs.Config
{

    /// <summary>
    /// Metadatos utilizados para la configuracion de pagos
    /// </summary>
    public class Metadatos
    {
        private string _url;
        private string _salarytype;
        private string _periodo;
        private string _inicioperiodo;
        private string _finperiodo;
        private string _estatus;
        private string _totalpayroll;

        /// <summary>
        /// Constructor
        /// </summary>
        public Metadatos()
        {
            // Every field starts as an empty string, so a key missing from the JSON leaves its
            // property empty rather than null. A key given explicitly as null in the JSON still
            // sets the property to null.
            _url = string.Empty;
            _salarytype = string.Empty;
            _periodo = string.Empty;
            _inicioperiodo = string.Empty;
            _finperiodo = string.Empty;
            _estatus = string.Empty;
            _totalpayroll = string.Empty;
        }

        /// <summary>
        /// Url
        /// </summary>
        [JsonProperty("url")]
        public string Url
        {
            get { return _url; }
            set { _url = value; }
        }

        /// <summary>
        /// SalaryType
        /// </summary>
        [JsonProperty("salarytype")]
        public string SalaryType
        {
            get { return _salarytype; }
            set { _salarytype = value; }
        }

        /// <summary>
        /// Periodo
        /// </summary>
        [JsonProperty("periodo")]
        public string Periodo
        {
            get { return _periodo; }
            set { _periodo = value; }
        }

        /// <summary>
        /// Inicio periodo
        /// </summary>
        [JsonProperty("inicioperiodo")]
        public string InicioPeriodo
        {
            get { return _inicioperiodo; }
            set { _inicioperiodo = value; }
        }

        /// <summary>
        /// Fin periodo
        /// </summary>
        [JsonProperty("finperiodo")]
        public string FinPeriodo
        {
            get { return _finperiodo; }
            set { _finperiodo = value; }
        }

        /// <summary>
        /// Estatus
        /// </summary>
        [JsonProperty("estatus")]
        public string Estatus
        {
            get { return _estatus; }
            set { _estatus = value; }
        }

        /// <summary>
        /// Total PayRoll
        /// </summary>
        [JsonProperty("totalpayroll")]
        public string TotalPayRoll
        {
            // The value is returned as the raw JSON text, so a total such as 1500.50 stays the
            // string "1500.50" until a caller converts it.
            get { return _totalpayroll; }
            set { _totalpayroll = value; }
        }
    }
}
