using System.Xml.Serialization;

[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
[System.SerializableAttribute()]
[System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true,
    Namespace = "http://www.sat.gob.mx/nomina12")]
public enum NominaReceptorSindicalizado
{
    Sí,

    No,
}
