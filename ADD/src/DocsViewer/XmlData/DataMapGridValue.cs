namespace ADD.DocsViewer.XmlData
{
    /// <summary>
    ///     Valor de una celda de grid: renglón (desde 1), clave Padre.Hijo.Atributo y valor.
    /// </summary>
    public class DataMapGridValue
    {
        public int Row { get; set; }
        public string Key { get; set; }
        public string Value { get; set; }
    }
}
