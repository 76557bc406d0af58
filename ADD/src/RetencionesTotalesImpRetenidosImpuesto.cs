using System.Xml.Serialization;

[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
[System.SerializableAttribute()]
[System.Xml.Serialization.XmlTypeAttribute(
    Namespace = "http://www.sat.gob.mx/esquemas/retencionpago/1/catalogos")]
public enum RetencionesTotalesImpRetenidosImpuesto
{
    [System.Xml.Serialization.XmlEnumAttribute("01")]
    Item01,

    [System.Xml.Serialization.XmlEnumAttribute("02")]
    Item02,

    [System.Xml.Serialization.XmlEnumAttribute("03")]
    Item03,
}
