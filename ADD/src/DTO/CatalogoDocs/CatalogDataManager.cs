using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text;

namespace ADD.DTO.CatalogoDocs
{
    /// <summary>
    /// Descripciones de las claves de los catálogos del SAT, leídas una vez del archivo
    /// Catalogos.txt que va dentro de la biblioteca (una línea catálogo|clave|descripción).
    /// </summary>
    public static class CatalogDataManager
    {
        private static Dictionary<string, string> _catalogos;

        /// <summary>
        /// Descripción de la clave en el catálogo, o cadena vacía si el catálogo o la clave no
        /// existen.
        /// </summary>
        public static string GetData(string catalogo, string clave)
        {
            string descripcion;
            if (Catalogos.TryGetValue(catalogo + "|" + clave, out descripcion))
            {
                return descripcion;
            }
            return string.Empty;
        }

        private static Dictionary<string, string> Catalogos
        {
            get
            {
                if (_catalogos == null)
                {
                    var catalogos = new Dictionary<string, string>();
                    using (Stream stream = Assembly.GetExecutingAssembly().GetManifestResourceStream("ADD.DTO.CatalogoDocs.Catalogos.txt"))
                    using (var lector = new StreamReader(stream, Encoding.UTF8))
                    {
                        string linea;
                        while ((linea = lector.ReadLine()) != null)
                        {
                            string[] campos = linea.Split('|');
                            if (campos.Length == 3)
                            {
                                catalogos[campos[0] + "|" + campos[1]] = campos[2];
                            }
                        }
                    }
                    _catalogos = catalogos;
                }
                return _catalogos;
            }
        }
    }
}
