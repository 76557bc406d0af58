/*
 * Scans every element of an XML file and, from the qualified names of the elements it recognises,
 * fills a SchemaType with the document kind and, for some kinds, a schema name, a version and a
 * voucher type. Matching uses the exact prefix, so the same element under another prefix is not
 * recognised and the defaults stay. The file is read to its end, so a later matching element
 * overwrites values set by an earlier one.
 */
using System.Xml;
using ADD.DocsViewer.ViewerManager;

namespace ADD.DocsViewer.XmlData
{
    /// <summary>
    ///     Carga el documento XML para obtener principalmente los valores raíces del CFDi.
    /// </summary>
    public static class XmlDocument
    {
        private const string XmlNodeTag = "node";

        /// <summary>
        ///     Obtener el tipo de documento, el Schema y la versión según el comprobante.
        /// </summary>
        /// <param name="fileName">Nombre del archivo.</param>
        public static SchemaType GetXmlData(string fileName)
        {
            // Returned with its default values when no recognised element appears.
            var values = new SchemaType();

            XmlTextReader reader = null;
            try
            {
                reader = new XmlTextReader(fileName);
                // With no resolver, external resources named by the file are not fetched.
                reader.XmlResolver = null;

                while (reader.Read())
                {
                    if (reader.NodeType == XmlNodeType.Element)
                    {
                        switch (reader.Name)
                        {
                            // For CFDI no Schema is set, only TipoDocumento, Version and
                            // TipoComprobante.
                            case "cfdi:Comprobante":
                                values.TipoDocumento = "CFDI";

                                var countAtributes = reader.AttributeCount;
                                var versionPlantilla = string.Empty;
                                var tipoComprobante = string.Empty;
                                if (countAtributes > 0)
                                {
                                    for (var innerAtt = 0; innerAtt < countAtributes; innerAtt++)
                                    {
                                        reader.MoveToAttribute(innerAtt);
                                        // The name test ignores case and matches by containment,
                                        // and the loop does not stop, so the last attribute whose
                                        // name contains "version" wins. Example: Version="3.3"
                                        // TipoDeComprobante="I" gives Version "3.3" and
                                        // TipoComprobante "I".
                                        if (reader.Name.ToLower().Contains("version"))
                                        {
                                            versionPlantilla = reader.Value;
                                        }

                                        if (reader.Name.ToLower().Contains("tipodecomprobante"))
                                        {
                                            tipoComprobante = reader.Value;
                                        }
                                    }
                                }

                                // Assigned even when no attribute matched, which leaves an empty
                                // string.
                                values.Version = versionPlantilla;
                                values.TipoComprobante = tipoComprobante;
                                break;
                            case "BCE:Balanza":
                                values.TipoDocumento = "Balanza";
                                values.Schema = "Balanza";
                                break;
                            case "catalogocuentas:Catalogo":
                                values.TipoDocumento = "Catalogo";
                                values.Schema = "CatalogoCtas";
                                break;
                            // Both element names lead to the same DPIVA values.
                            case "DD:DoctoDigital":
                            case "DPIVA:DPIVA":
                                values.TipoDocumento = "DPIVA";
                                values.Schema = "DPIVA";
                                break;
                            case "retenciones:Retenciones":
                                values.TipoDocumento = "Retenciones";
                                values.Schema = "Retenciones";

                                countAtributes = reader.AttributeCount;
                                versionPlantilla = string.Empty;
                                tipoComprobante = string.Empty;
                                if (countAtributes > 0)
                                {
                                    for (var innerAtt = 0; innerAtt < countAtributes; innerAtt++)
                                    {
                                        reader.MoveToAttribute(innerAtt);
                                        if (reader.Name.ToLower().Contains("version"))
                                        {
                                            versionPlantilla = reader.Value;
                                            // Unlike the CFDI case, here the first matching
                                            // attribute wins.
                                            break;
                                        }
                                    }
                                }

                                values.Version = versionPlantilla;
                                break;
                            // These kinds set only TipoDocumento; Schema and Version keep any
                            // value set earlier, or their defaults.
                            case "AuxiliarCtas:AuxiliarCtas":
                                values.TipoDocumento = "AuxiliarCtas";
                                break;
                            case "RepAux:RepAuxFol":
                                values.TipoDocumento = "RepAuxFol";
                                break;
                            case "PLZ:Polizas":
                                values.TipoDocumento = "Polizas";
                                break;
                        }
                    }
                }
            }
            finally
            {
                // The reader is closed even when reading throws, releasing the file.
                reader.Close();
            }

            return values;
        }
    }
    //// end XmlDocument
}
