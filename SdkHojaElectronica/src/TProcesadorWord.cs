/*
 * Generates one Word document per employee from a Word template. It scans the template text for
 * <TAG> markers and maps each one, through an XML dictionary, to a table, alias and column. From
 * those it builds a single SQL SELECT with an :idEmpleado placeholder, runs it for each employee,
 * writes the returned values into a fresh copy of the template and saves that copy under a
 * Contratos folder taken from the registry. COM callers must call AsignaSesion before
 * ImprimeContratos, because the connection string comes from that session. A progress form runs on
 * its own thread and is shared through gAvance, and the saved files are opened at the end in a
 * visible Word instance.
 */
using Microsoft.Office.Interop.Word;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;

namespace SdkHojaElectronica
{
  /// <summary>
  /// The Guid and ProgId let COM clients create this class by the name TProcesadorWord.
  /// ClassInterfaceType.None exposes only the members of IProcesadorWord.
  /// </summary>
  [Guid("67B62A2E-AB9D-4418-BECA-75642D031999")]
  [ClassInterface(ClassInterfaceType.None)]
  [ProgId("TProcesadorWord")]

  public class TProcesadorWord : IProcesadorWord
  {
    /// <summary>
    /// Caption for every message box shown by this class.
    /// </summary>
    private const string BRITEVEX_NOMINAS = "BriteVex Nóminas";

    /// <summary>
    /// Passed for optional Word interop arguments that are left at their defaults.
    /// </summary>
    private object gMissing = Missing.Value;
    /// <summary>
    /// Search options for Find.Execute, held as object fields because interop takes them by ref.
    /// gFindText and gReplaceText are overwritten for each tag in ReemplazaEtiquetas, and the rest
    /// stay fixed for every search.
    /// </summary>
    private object gFindText = "";
    private object gMatchCase = true;
    private object gMatchWholeWord = true;
    private object gMatchWildCards = false;
    private object gMatchSoundsLike = false;
    private object gMatchAllWordForms = false;
    private object gForward = true;
    private object gWrap = 1;
    private object gFormat = false;
    private object gReplaceText = "";
    private object gReplaceAll = WdReplace.wdReplaceAll;
    private object gMatchKashida = false;
    private object gMatchDiacritics = false;
    private object gMatchAlefHamza = false;
    private object gMatchControl = false;
    /// <summary>
    /// Arguments for Documents.Add. gNombrePlantilla holds the template path, set in AbrirArchivo
    /// and again in ProcesaFormatosWord.
    /// </summary>
    private object gVisible = true;
    private object gSoloLectura = false;
    private object gNombrePlantilla = "";
    private object gNewTemplate = true;
    private object gDocType = 0;
    private object gPathContratos = "";
    /// <summary>
    /// Extension of the saved files: "docx" for a .dotx template and "doc" for any other.
    /// </summary>
    private string gExt = "doc";
    private Conexion gConexion = null;
    /// <summary>
    /// Holds the reader most recently returned by EjecutaQuery. ConsultaEtiquetas closes it.
    /// </summary>
    private SqlDataReader gDataReader = null;
    private Sesion gSesionEmpresa = null;
    /// <summary>
    /// Internal catalog narrowed by FiltraDiccionarioCamposInternos. ConsultaEtiquetas uses it to
    /// turn a stored key into its Descripcion.
    /// </summary>
    private DataTable gDicCatalogos = null;
    private string gPathDiccionarios = "";
    private string gTituloProceso = "";
    /// <summary>
    /// Assigned on the progress thread in IniciaHiloBarraAvance. Other methods can use it only
    /// after that thread has run, which MuestraBarraAvance waits for.
    /// </summary>
    private FrmAvance gAvance = null;
    private Thread gHiloAvance = null;

    /// <summary>
    /// Two Word instances take part. The one behind lDoc, created by AbrirArchivo, only supplies
    /// the template text to read tags from. The hidden lDocApl creates, fills and saves one
    /// document per employee, then is shown with the saved files opened in it.
    /// </summary>
    private void ProcesaFormatosWord(List<TEmpleado> aListaEmpleados, string aFormato)
    {
      Microsoft.Office.Interop.Word.Application lDocApl;
      Document lDoc, lDocNuevo;
      List<TEtiqueta> lEtiquetas = null;

      string lQuery = "";
      string lNombreContrato = "";
      TEtiqueta lEtiqueta;
      string lCadenaNombre = "";

      // Inicializar Barra de Avance
      MuestraBarraAvance("Impresión de contratos");
      gAvance.Oscila(true);

      // The connection string is read from the session under "stringConexion". The pooled
      // connection is stored in gConexion, which EjecutaQuery uses.
      lCadenaNombre = (string)gSesionEmpresa.get("stringConexion");
      gConexion = PoolConexiones.getConexion(lCadenaNombre);
      gAvance.ActualizaInformacion("Cargando plantilla...");

      lDoc = AbrirArchivo(aFormato);
      // AbrirArchivo has already shown its message, so only the progress form is closed here.
      if (lDoc == null)
      {
        gAvance.CierraDialogoAvance();
      }
      else
      {
        gAvance.ActualizaInformacion("Obteniendo lista de etiquetas...");
        gAvance.Oscila(true);
        // Tags are read from the plain text of the document content, so a tag formatted inside the
        // document is still found.
        lEtiquetas = ExtraeEtiquetasWord(lDoc.Content.Text);

        gAvance.ActualizaInformacion("Preparando consulta...");
        gAvance.Oscila(true);
        lQuery = ArmaQueryWord(lEtiquetas);

        // An empty query means no tag matched the dictionary or no table was found. If the user
        // goes on, EjecutaQuery returns null for the empty query, so no tag receives a value.
        if (lQuery == "")
          if (MessageBox.Show(GetFormParaMessageOnTop(), "La plantilla " + Path.GetFileName(aFormato) + " no contiene etiquetas válidas.\n\r¿Desea continuar?", BRITEVEX_NOMINAS, MessageBoxButtons.YesNo) == System.Windows.Forms.DialogResult.No)
          {
            gAvance.CierraDialogoAvance();
            lDoc.Application.Quit(gMissing, gMissing, gMissing);
            return;
          }

        // A hidden instance, separate from the one holding the template copy. It stays open at the
        // end so the saved files can be shown in it.
        lDocApl = new Microsoft.Office.Interop.Word.Application();
        lDocApl.Visible = false;

        gNombrePlantilla = aFormato;
        gExt = Path.GetExtension(aFormato).ToLower() == ".dotx" ? "docx" : "doc";
        string lNomDoc = "";

        //Código para que se guarden los Documentos en la carpeta Datos del Sql dentro de Contratos
        gPathContratos = LeeLlaveRegistry("DirectorioDatosSQL");
        gPathContratos = gPathContratos + gSesionEmpresa.bdd + "\\Contratos\\";

        // If the folder cannot be created, both Word instances are quit before returning.
        if (!Directory.Exists(gPathContratos.ToString()))
        {
          try
          {
            Directory.CreateDirectory(gPathContratos.ToString());
          }
          catch (Exception)
          {
            MessageBox.Show("Para poder utilizar la impresión de contratos, asegurese de que exista el directorio " + gPathContratos.ToString());
            gAvance.CierraDialogoAvance();
            lDoc.Application.Quit(gMissing, gMissing, gMissing);
            lDocApl.Quit(gMissing, gMissing, gMissing);
            return;
          }
        }

        gAvance.Oscila(false);
        // The maximum equals the employee count, and Avanza is called once per document that is
        // saved.
        gAvance.AsignaValorMaximo(aListaEmpleados.Count);

        foreach (TEmpleado lEmpleado in aListaEmpleados)
        {
          try
          {
            // Cancellation is checked before each employee, and all remaining employees are
            // skipped once it is set.
            if (gAvance.Cancelado)
              break;

            gAvance.ActualizaInformacion("Obteniendo información del empleado...");

            // Each employee gets a copy of the query with the :idEmpleado placeholder replaced by
            // that employee's number. The shared tag list is emptied and then filled with that
            // employee's values, so no value carries over from the employee before.
            ConsultaEtiquetas(ref lEtiquetas, lQuery.Replace(":idEmpleado", lEmpleado.idEmpleado.ToString()));

            lDocNuevo = lDocApl.Documents.Add(ref gNombrePlantilla, ref gNewTemplate, ref gDocType, ref gVisible);

            gAvance.ActualizaInformacion("Reemplazando etiquetas...");

            ReemplazaEtiquetas(lEtiquetas, ref lDocNuevo);

            // The file name comes from <EMPLEADOS_NombreLargo>, cut to 180 characters. If the
            // template lacks that tag, BuscaEtiqueta returns an empty value and the name becomes
            // "Contrato ." plus the extension.
            lEtiqueta = BuscaEtiqueta(lEtiquetas, "<EMPLEADOS_NombreLargo>");
            if (lEtiqueta.Valor_BDD.Length > 180)
              lNombreContrato = lEtiqueta.Valor_BDD.Substring(0, 180);
            else
              lNombreContrato = lEtiqueta.Valor_BDD;

            lNomDoc = gPathContratos.ToString() + "Contrato " + lNombreContrato + "." + gExt;

            gAvance.ActualizaInformacion("Guardando documento...");

            // Saved under the full path in the Contratos folder, then closed so only the final
            // reopen shows it.
            lDocNuevo.SaveAs(lNomDoc);
            lDocNuevo.Close(gMissing, gMissing, gMissing);

            // The name after the folder: under Mono, Path.GetFileName does not split at the backslashes
            // that the folder is joined with.
            lEmpleado.nombreDoc = lNomDoc.Substring(gPathContratos.ToString().Length);
            gAvance.Avanza();
          }
          catch (Exception)
          {
            gAvance.MuestraError("Error al guardar el documento.");
          }
        }

        Thread.Sleep(2000);
        gAvance.CierraDialogoAvance();

        // Quits the instance that held the template copy used for reading tags. lDocApl is kept.
        lDoc.Application.Quit(gMissing, gMissing, gMissing);

        try
        {
          // The hidden instance is made visible and maximized, and each saved file found on disk
          // is opened in it.
          lDocApl.Visible = true;
          lDocApl.WindowState = WdWindowState.wdWindowStateMaximize;

          bool lNoAbrio = false;
          foreach (TEmpleado lEmpleado in aListaEmpleados)
          {
            // A file that is not on disk is counted as not saved, and one message after the loop
            // covers all such employees.
            if (File.Exists(gPathContratos + lEmpleado.nombreDoc))
            {
              lDocApl.Documents.Open(gPathContratos + lEmpleado.nombreDoc);
            }
            else
              lNoAbrio = true;
          }
          if (lNoAbrio)
            MessageBox.Show(GetFormParaMessageOnTop(), "No fue posible guardar los contratos.\n\rPor favor asegurate de que los documentos no estén abiertos al momento de ejecutar este proceso.", BRITEVEX_NOMINAS);

        }
        catch (Exception)
        {
          MessageBox.Show(GetFormParaMessageOnTop(), "No fue posible abrir los documentos.\n\rPuedes abrirlos directamente desde " + gPathContratos, BRITEVEX_NOMINAS);
        }
      }
    }

    /// <summary>
    /// Creates a new Word instance and a document based on the template so its text can be read. It
    /// returns null after a message if the file is missing or Word fails. On success the caller
    /// reaches that instance through lDoc.Application and must quit it.
    /// </summary>
    private Document AbrirArchivo(string aNombreArchivo)
    {
      Microsoft.Office.Interop.Word.Application lDocApl = null;
      Document lDoc;

      if (!File.Exists(aNombreArchivo))
      {
        MessageBox.Show(GetFormParaMessageOnTop(), "No se encontró el archivo " + aNombreArchivo, BRITEVEX_NOMINAS);
        return null;
      }
      else
      {
        gNombrePlantilla = aNombreArchivo;
        try
        {
          lDocApl = new Microsoft.Office.Interop.Word.Application();
          lDoc = lDocApl.Documents.Add(ref gNombrePlantilla, ref gNewTemplate, ref gDocType, ref gVisible);
          return lDoc;
        }
        catch (Exception)
        {
          MessageBox.Show(GetFormParaMessageOnTop(), "No fue posible abrir el archivo " + aNombreArchivo, BRITEVEX_NOMINAS);
          // lDocApl is non-null only when Word started but Documents.Add failed. That instance is
          // quit here because nothing else holds a reference to it.
          if (lDocApl != null)
            lDocApl.Quit(gMissing, gMissing, gMissing);
          return null;
        }
      }
    }

    /// <summary>
    /// Reads a value under a key in HKEY_LOCAL_MACHINE, trying the WOW6432Node path when the direct
    /// key is absent, and appends a backslash. If both keys are missing, lRegistry is null, the
    /// exception is caught and "" is returned. If only the value is missing, GetValue gives null
    /// and the result is just "\".
    /// </summary>
    private string LeeLlaveRegistry(string aLLaveRegistro)
    {
      object lValorLlave;
      try
      {
        Microsoft.Win32.RegistryKey lRegistry = Microsoft.Win32.Registry.LocalMachine.OpenSubKey("Software\\Computación en Acción, SA CV\\LORLEREL I NÓMINAS");
        if (lRegistry == null)
          lRegistry = Microsoft.Win32.Registry.LocalMachine.OpenSubKey("Software\\WOW6432Node\\Computación en Acción, SA CV\\LORLEREL I NÓMINAS");
        lValorLlave = lRegistry.GetValue(aLLaveRegistro);
        return lValorLlave + @"\";
      }
      catch (Exception)
      {
        return "";
      }
    }

    /// <summary>
    /// Collects each distinct text between '&lt;' and '&gt;' that the dictionary knows, keeping
    /// only the first occurrence ignoring case. It returns null when the dictionary file cannot be
    /// loaded. The loop stops one character before the end, so the last character of the text is
    /// never examined.
    /// </summary>
    private List<TEtiqueta> ExtraeEtiquetasWord(string contenido)
    {
      List<TEtiqueta> lListaReemplaza = new List<TEtiqueta>();
      DataRow[] lDatFiltradosDic = null;
      DataRow lDatFila = null;
      int lPos = 0;
      string lCadEtiqueta = "";
      bool lOpenSearch = false;

      // Leer diccionario
      gPathDiccionarios = LeeLlaveRegistry("DirectorioBaseSQL");
      DataTable lDiccionario = CargaDiccionarioXML(gPathDiccionarios + "DiccionarioEtiquetasWord.xml");
      if (lDiccionario == null)
        return null;


      while (lPos < (contenido.Length - 1))
      {
        // The character is appended before the checks below, so the closing '>' lands in the
        // buffer and is cut off afterwards. A new '<' clears the buffer. For "<a<B>" only "B"
        // survives: "a" is collected, "a<" is reset to "", then "B>" is closed and trimmed to "B".
        if (lOpenSearch)
          lCadEtiqueta += contenido[lPos].ToString();


        if (contenido[lPos] == '<')
        {
          lOpenSearch = true;
          lCadEtiqueta = "";
        }

        if (lOpenSearch & contenido[lPos] == '>')
        {
          lOpenSearch = false;
          lCadEtiqueta = lCadEtiqueta.Substring(0, lCadEtiqueta.Length - 1);

          // Both "<>" and whitespace-only tags such as "< >" are skipped.
          if (lCadEtiqueta.Replace(" ", "") != "")
          {
            // Buscar etiqueta en el diccionario
            lCadEtiqueta = "<" + lCadEtiqueta + ">";
            // The filter compares the bracketed dictionary entry with the tag, with single quotes
            // doubled for the filter literal. The DataTable default CaseSensitive of false makes
            // this match ignore case.
            lDatFiltradosDic = lDiccionario.Select("'<'+Etiqueta+'>' = '" + lCadEtiqueta.Replace("'", "''") + "'");
            if (lDatFiltradosDic != null && lDatFiltradosDic.Length > 0)
            {
              lDatFila = lDatFiltradosDic[0];
              // Only the first matching dictionary row is used. A DBNull column becomes null
              // through the "as String" casts.
              AgregaEtiqueta(lListaReemplaza, lCadEtiqueta, lDatFila["TablaMaestro"] as String, lDatFila["AliasTM"] as String, lDatFila["CampoBDD"] as String, lDatFila["Relacion"] as String, lDatFila["TablaDetalle"] as String, lDatFila["AliasTD"] as String);
              lDatFila = null;
            }
            lDatFiltradosDic = null;
            lCadEtiqueta = "";
          }
        }
        lPos += 1;
      }
      return lListaReemplaza;
    }

    /// <summary>
    /// Adds the tag only if no entry with the same name ignoring case exists, so "&lt;Nombre&gt;"
    /// after "&lt;NOMBRE&gt;" is dropped. The value starts empty.
    /// </summary>
    private void AgregaEtiqueta(List<TEtiqueta> aEtiquetas, string aNombreEti, string aTabla, string aAlias, string aCampoBDD, string aRelacion, string aTablaRelacion, string aAliasTR)
    {
      // Buscar si ya existe la etiqueta en la lista
      int lIndexEti = aEtiquetas.FindIndex(lEti => lEti.Etiqueta_Usuario.ToUpper().Equals(aNombreEti.ToUpper()));
      if (lIndexEti == -1)
        aEtiquetas.Add(new TEtiqueta(aNombreEti, aTabla, aAlias, aCampoBDD, aRelacion, aTablaRelacion, aAliasTR, ""));
    }

    /// <summary>
    /// Returns the list entry for the tag, or a new entry with empty fields. This lets callers read
    /// Valor_BDD without a null check.
    /// </summary>
    private TEtiqueta BuscaEtiqueta(List<TEtiqueta> aEtiquetas, string aEtiqueta)
    {
      // Buscar si ya existe la etiqueta en la lista
      int lIndexEti = aEtiquetas.FindIndex(lEti => lEti.Etiqueta_Usuario.ToUpper().Equals(aEtiqueta.ToUpper()));
      if (lIndexEti != -1)
        return aEtiquetas[lIndexEti];

      return new TEtiqueta(aEtiqueta, "", "", "", "", "", "", "");
    }

    /// <summary>
    /// Loads a DataTable from an XML file with ReadXml. On any failure it shows the path and
    /// returns null.
    /// </summary>
    private DataTable CargaDiccionarioXML(string aPathDiccionario)
    {
      DataTable lDiccionario = null;
      try
      {
        lDiccionario = new DataTable();
        lDiccionario.ReadXml(aPathDiccionario);
        return lDiccionario;
      }
      catch (Exception)
      {
        MessageBox.Show(GetFormParaMessageOnTop(), "No fue posible cargar el diccionario.\nVerifique que esté instalado el archivo " + aPathDiccionario, BRITEVEX_NOMINAS);
        return null;
      }
    }

    /// <summary>
    /// Returns the column part of "alias.column", for example "E.idpuesto" gives "idpuesto". It
    /// returns "" for text containing CONVERT, ROUND or CASE (checked case-sensitively) and for
    /// anything without exactly one dot, such as "dbo.T.col".
    /// </summary>
    private string ExtraeCampoClave(string aCadenaCampo)
    {
      string[] lCamposSinAlias;
      string lCampoSel;

      if (aCadenaCampo.Contains("CONVERT") | aCadenaCampo.Contains("ROUND") | aCadenaCampo.Contains("CASE"))
        return "";

      // Primero, separar el alias
      lCamposSinAlias = aCadenaCampo.Split('.');
      if (lCamposSinAlias.Length == 2)
        lCampoSel = lCamposSinAlias[1];
      else
        return "";
      return lCampoSel;
    }

    /// <summary>
    /// Builds one SELECT covering every tag. A tag with Campo_BDD "E.nombrelargo" named
    /// &lt;EMPLEADOS_NombreLargo&gt; adds "ISNULL(E.nombrelargo,'') AS EMPLEADOS_NombreLargo", so
    /// ConsultaEtiquetas can match each result column back to its tag. It also narrows the internal
    /// catalog as a side step. It returns "" when there are no tags or no FROM.
    /// </summary>
    private string ArmaQueryWord(List<TEtiqueta> aEtiquetas)
    {
      string lQuery;
      string lSelectCampos = "";
      string lFrom = "";
      string lWhere = "";
      string lWhereCamposInternos = "";
      string lCampoSel = "";
      string lTabla = "";
      string lRelacion = "";
      string lCondicionBase = "";
      DataTable lTablasQuery = new DataTable();
      string lTablaTMAnt = "";
      string lCondicion = "";
      string lTabla2 = "";

      lTablasQuery.Columns.Add("Maestro", typeof(string));
      lTablasQuery.Columns.Add("Detalle", typeof(string));
      lTablasQuery.Columns.Add("Relacion", typeof(string));
      lTablasQuery.Columns.Add("Condicion", typeof(string));

      // Alistar campos para búsqueda
      foreach (TEtiqueta lEti in aEtiquetas)
      {
        // Obtener los campos a seleccionar en la consulta
        lSelectCampos += "ISNULL(" + lEti.Campo_BDD + ",'') AS " + lEti.Etiqueta_Usuario.Replace("<", "").Replace(">", "") + ", ";

        // Obtener campos adicionales a consultar para los campos internos
        lCampoSel = ExtraeCampoClave(lEti.Campo_BDD);
        // Only plain alias.column fields are added to the catalog filter, and the detail table is
        // preferred when present.
        if (lCampoSel != "")
          lWhereCamposInternos += " ((Tabla='" + (lEti.TablaDetalle != "" ? lEti.TablaDetalle : lEti.TablaMaestro) + "') AND (CampoBDD='" + lCampoSel + "')) OR ";

        // Manejo de tablas
        lCondicionBase = "";

        // Preparar condiciones default de tablas propias de Nóminas
        if (lEti.TablaMaestro.ToUpper() == "NOMGENERALES.DBO.NOM10000")
          lCondicionBase = lEti.AliasTM + ".rutaempresa = (select db_name())";
        else if (lEti.TablaMaestro.ToUpper() == "NOM10001")
          lCondicionBase = lEti.AliasTM + ".idempleado = :idEmpleado ";

        // One row per tag. Duplicate rows are removed later by ToTable(true).
        lTablasQuery.Rows.Add(new object[4] {lEti.TablaMaestro + " " + lEti.AliasTM, 
                                            lEti.TablaDetalle + " " + lEti.AliasTD, 
                                            lEti.Relacion, 
                                            lCondicionBase});
      }


      // Armar select
      if (lSelectCampos != "")
        lQuery = "SELECT " + lSelectCampos.Substring(0, lSelectCampos.Length - 2); // Retirar la última coma
      else
        return "";

      // Armar from y where
      lTablasQuery.DefaultView.Sort = "[Maestro] ASC";
      // Rows are sorted by Maestro and made distinct over all four columns, so equal masters sit
      // next to each other. A master is written to FROM only when it differs from the previous
      // row, and each row with a relation adds a LEFT JOIN after it. Two tags on "T1 A" with
      // different detail tables give "T1 A LEFT JOIN ... ON r1 LEFT JOIN ... ON r2".
      foreach (DataRow lFilaTabla in lTablasQuery.DefaultView.ToTable(true).Rows)
      {
        lTabla = lFilaTabla["Maestro"].ToString();
        lTabla2 = lFilaTabla["Detalle"].ToString();
        lRelacion = lFilaTabla["Relacion"].ToString();

        if (lTablaTMAnt != lTabla)
          lFrom += (lFrom == "" ? "" : ", ") + lTabla; //Se evita repetir tablas.

        if (lRelacion != "")
          lFrom += " LEFT JOIN " + lTabla2.Replace("''", "'") + " ON " + lRelacion;
        lTablaTMAnt = lTabla;
      }

      // Arma condiciones 
      lWhere = "";
      // Distinct conditions are joined with AND, and empty ones add nothing. For {"",
      // "E.idempleado = :idEmpleado "} the WHERE holds only the second condition.
      foreach (DataRow lFilaTabla in lTablasQuery.DefaultView.ToTable(true, new string[] {"Condicion"}).Rows)
      {
        lCondicion = lFilaTabla["Condicion"].ToString();
        lWhere += (lWhere != "" & lCondicion != "" ? " AND " : "");
        lWhere += lCondicion;
      }

      // Concatenar condiciones
      lFrom = (lFrom == "" ? "" : " FROM " + lFrom);
      lWhere = (lWhere == "" ? "" : " WHERE " + lWhere);

      if (lWhereCamposInternos != "")
      {
        // Quitar el último OR
        lWhereCamposInternos = lWhereCamposInternos.Substring(0, lWhereCamposInternos.Length - 4);
        FiltraDiccionarioCamposInternos(lWhereCamposInternos);
      }

      if (lQuery == "" || lFrom == "")
        return "";
      else
        return lQuery + lFrom + lWhere;
    }

    /// <summary>
    /// Reloads the catalog XML and keeps only the rows that match the table and column pairs built
    /// in ArmaQueryWord. If loading fails, gDicCatalogos stays null and ConsultaEtiquetas skips the
    /// catalog lookups.
    /// </summary>
    private void FiltraDiccionarioCamposInternos(string aFiltro)
    {
      DataRow[] lDatFiltradosDic = null;
      DataTable lDatDicNuevo = null;
      // Cargar el catálogo de campos internos
      gDicCatalogos = CargaDiccionarioXML(gPathDiccionarios + "DiccionarioCatalogosInternos.xml");
      if (gDicCatalogos != null)
      {
        // Filtrar el catálogo para dejar sólo los campos a comparar
        // The catalog is narrowed to the table and column pairs that the template actually uses,
        // so the per-value lookups search a smaller table.
        lDatFiltradosDic = gDicCatalogos.Select(aFiltro);
        lDatDicNuevo = gDicCatalogos.Clone();

        foreach (DataRow lFila in lDatFiltradosDic)
        {
          lDatDicNuevo.ImportRow(lFila);
        }
        gDicCatalogos = lDatDicNuevo;
      }
    }

    /// <summary>
    /// Clears every tag value, runs the query and assigns each result column to the tag named
    /// "&lt;" + column + "&gt;", ignoring case. When the catalog has a row for that table, column
    /// and value, the Descripcion replaces the value; for example, a stored key 3 is replaced by
    /// the description of key 3. If several rows come back, later rows overwrite earlier ones.
    /// </summary>
    private void ConsultaEtiquetas(ref List<TEtiqueta> aEtiquetas, string aQuery)
    {
      SqlDataReader lDatos = null;
      TEtiqueta lEti = null;
      string lNomColSistema = "";
      DataRow[] lDatFiltradosDic = null;
      DataRow lDatFila = null;

      aEtiquetas.ForEach(lEtiLimpia => lEtiLimpia.Valor_BDD = "");
      try
      {
        lDatos = EjecutaQuery(aQuery);
        if (lDatos != null && lDatos.HasRows)
        {
          while (lDatos.Read())
          {
            for (int i = 0; i < lDatos.FieldCount; i++)
            {
              lNomColSistema = lDatos.GetName(i);
              lEti = aEtiquetas.Find(lEtiBusca => lEtiBusca.Etiqueta_Usuario.ToUpper() == "<" + lNomColSistema.ToUpper() + ">");
              if (lEti != null)
              {
                lEti.Valor_BDD = lDatos.GetValue(i).ToString();

                // Localizar campos internos
                lDatFiltradosDic = null;
                if (gDicCatalogos != null)
                {
                  lDatFiltradosDic = gDicCatalogos.Select("(Tabla='" + (lEti.TablaDetalle != "" ? lEti.TablaDetalle : lEti.TablaMaestro) + "') AND (CampoBDD='" + ExtraeCampoClave(lEti.Campo_BDD) + "') AND (Clave='" + lEti.Valor_BDD.Replace("'", "''") + "')");
                  if (lDatFiltradosDic != null && lDatFiltradosDic.Length > 0)
                  {
                    lDatFila = lDatFiltradosDic[0];
                    lEti.Valor_BDD = lDatFila["Descripcion"] as String;
                  }
                }
              }
            }
          }
        }
      }
      finally
      {
        // Closes the reader even when reading throws, because it is the same reader held in
        // gDataReader.
        if (lDatos != null && !lDatos.IsClosed)
          lDatos.Close();
      }
    }

    /// <summary>
    /// Returns null for an empty query or when the query fails, after showing the error message.
    /// The reader is also stored in gDataReader.
    /// </summary>
    private SqlDataReader EjecutaQuery(string aQuery)
    {
      if (aQuery == "")
        return null;

      try
      {
        gDataReader = gConexion.ejecutaQuery(aQuery);
      }
      catch (Exception ex)
      {
        MessageBox.Show(GetFormParaMessageOnTop(), "No se pudo obtener la consulta. \nError: " + ex.Message, BRITEVEX_NOMINAS);
        return null;
      }
      gConexion.cerrar();
      return gDataReader;
    }

    /// <summary>
    /// Word's Find replacement text is limited to 255 characters, so long values go in chunks of
    /// 255 minus the tag length. Each chunk except the last is followed by the tag again, so the
    /// next pass continues where it stopped. For "&lt;X&gt;" and a 600-character value: pass 0
    /// writes 0-251 plus "&lt;X&gt;", pass 1 writes 252-503 plus "&lt;X&gt;", and pass 2 writes the
    /// last 96 characters and stops. An empty value removes the tag in one pass.
    /// </summary>
    private void ReemplazaEtiquetas(List<TEtiqueta> aEtiquetas, ref Document aDocWord)
    {
      object lTexto = "";
      bool lTextoNoProcesado = true;
      int lExtraEtiq = 0;
      int Pos = 0;
      int lTexRem = 0;

      aDocWord.Application.ScreenRefresh();
      aDocWord.Application.ScreenUpdating = false;
      foreach (TEtiqueta lEti in aEtiquetas)
      {
        // Cancellation is checked per tag, and screen updating is turned back on after the loop
        // either way.
        if (gAvance.Cancelado)
          break;
        try
        {
          gFindText = lEti.Etiqueta_Usuario;
          gReplaceText = lEti.Valor_BDD;
          lTextoNoProcesado = true;
          Pos = 0;
          lExtraEtiq = 255 - lEti.Etiqueta_Usuario.Length;
          while (lTextoNoProcesado)
          {
            lTexRem = Math.Min(gReplaceText.ToString().Length - (Pos * lExtraEtiq), lExtraEtiq);
            lTexto = gReplaceText.ToString().Substring(Pos * lExtraEtiq, lTexRem);

            // Revisar si a lo que resta no le cabe 255 caracteres, entonces no hay que agregar la etiqueta. El último replace es para dejar la etiqueta
            if ((lTexto.ToString().Length + (Pos * lExtraEtiq)) >= gReplaceText.ToString().Length)
              lTextoNoProcesado = false;
            else
              lTexto += lEti.Etiqueta_Usuario;

            aDocWord.Content.Find.Execute(ref gFindText,
                  ref gMatchCase, ref gMatchWholeWord,
                  ref gMatchWildCards, ref gMatchSoundsLike,
                  ref gMatchAllWordForms, ref gForward,
                  ref gWrap, ref gFormat, ref lTexto,
                  ref gReplaceAll, ref gMatchKashida,
                  ref gMatchDiacritics, ref gMatchAlefHamza,
                  ref gMatchControl);
            Pos += 1;
          }
        }
        catch (Exception)
        {
          gAvance.MuestraError("Error al reemplazar la etiqueta " + lEti.Etiqueta_Usuario + ".");
        }
      }
      aDocWord.Application.ScreenUpdating = true;
    }

    /// <summary>
    /// Starts a thread that runs the progress form's message loop, then blocks for five seconds so
    /// that gAvance is assigned before the caller uses it.
    /// </summary>
    private void MuestraBarraAvance(string aTitulo)
    {
      gTituloProceso = aTitulo;
      //Inmediatamente se crea un nuevo hilo que maneja el formulario de avance
      gHiloAvance = new Thread(IniciaHiloBarraAvance);
      gHiloAvance.Start();
      //Le damos 5 segundos a que se ejecute el nuevo hilo
      Thread.Sleep(5000);
    }

    /// <summary>
    /// Application.Run keeps this thread in the form's message loop until the form closes, so the
    /// form belongs to this thread.
    /// </summary>
    private void IniciaHiloBarraAvance()
    {
      System.Windows.Forms.Application.EnableVisualStyles();
      gAvance = new FrmAvance(gTituloProceso);
      System.Windows.Forms.Application.Run(gAvance);
    }

    /// <summary>
    /// Each call creates a new top-most, centered form that is never shown and serves only as the
    /// owner of a message box.
    /// </summary>
    private Form GetFormParaMessageOnTop()
    {
      Form lFrm = new Form();
      lFrm.TopMost = true;
      lFrm.StartPosition = FormStartPosition.CenterScreen;
      return lFrm;
    }

    #region COM
    /// <summary>
    /// Reuses an existing Sesion if one is already set. This must run before ImprimeContratos,
    /// which reads the connection string from the session.
    /// </summary>
    public void AsignaSesion(string aBDD, string aNombreUsuario, string aPassword, string aServer)
    {
      gSesionEmpresa = gSesionEmpresa ?? new Sesion();
      gSesionEmpresa.setEmpresaServidorUsuario(aBDD, aNombreUsuario, aPassword, aServer);
    }

    /// <summary>
    /// Wraps each employee number in a TEmpleado, in the given order, and runs the whole generation
    /// for them. A repeated number is processed twice.
    /// </summary>
    public void ImprimeContratos(int[] aEmpleados, string aFormato)
    {
      List<TEmpleado> lEmpleados = new List<TEmpleado>();
      for (int i = 0; i < aEmpleados.Length; i++)
      {
        lEmpleados.Add(new TEmpleado(aEmpleados[i]));
      }

      ProcesaFormatosWord(lEmpleados, aFormato);
    }
    #endregion
  }
}
