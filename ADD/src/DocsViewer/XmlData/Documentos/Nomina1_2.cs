/*
 * Holds a list of AttributeMap entries that starts empty and that callers read or replace through
 * the Atributos property.
 */
using System.Collections.Generic;
using ADD.SchemaDocs.Generico;

namespace ADD.DocsViewer.XmlData.Documentos
{
    public class Nomina1_2
    {
        private List<AttributeMap> _attributes;

        public Nomina1_2()
        {
            _attributes = new List<AttributeMap>();
        }

        public List<AttributeMap> Atributos
        {
            get { return _attributes; }
            set { _attributes = value; }
        }
    }
}
