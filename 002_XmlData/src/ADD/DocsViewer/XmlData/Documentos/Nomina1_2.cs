using System.Collections.Generic;

namespace ADD.DocsViewer.XmlData.Documentos
{
    public class Nomina1_2
    {
        private List<Attributes> _attributes;

        /// <summary>
        /// The list is created here, so Atributos starts empty rather than null.
        /// </summary>
        public Nomina1_2()
        {
            _attributes = new List<Attributes>();
        }

        public List<Attributes> Atributos
        {
            get { return _attributes; }
            set { _attributes = value; }
        }
    }
}
