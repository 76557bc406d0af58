namespace ADD.DocsViewer.ViewerManager
{
    /// <summary>
    ///     Tipo de documento, Schema, versión y tipo de comprobante que XmlDocument.GetXmlData lee.
    ///     Un CFDI conserva el Schema por omisión.
    /// </summary>
    public class SchemaType
    {
        public SchemaType()
        {
            TipoDocumento = string.Empty;
            Schema = "CFDI";
            Version = string.Empty;
            TipoComprobante = string.Empty;
        }

        public string TipoDocumento { get; set; }
        public string Schema { get; set; }
        public string Version { get; set; }
        public string TipoComprobante { get; set; }
    }
}
