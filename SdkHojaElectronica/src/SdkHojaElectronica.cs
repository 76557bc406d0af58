/*
 * Pools SQL Server connections per connection string, wraps query results in a cursor-style
 * reader, builds connection strings in a COM-visible session, and provides a thread-marshalling
 * progress dialog plus two plain data holders. A caller typically fills a Sesion, reads its
 * "stringConexion" entry, gets a Conexion from PoolConexiones.getConexion, runs queries that
 * return ResultSet objects, closes each result, then hands the connection back with cerrar. Pools
 * live in one static table shared by the whole process, and cerrarPools closes only the
 * connections sitting idle in each pool at that moment.
 */
using System;
using System.Collections;
using System.Data.SqlClient;
using System.Windows.Forms;
using System.Drawing;
using System.Threading;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Collections.Generic;
using Microsoft.Win32;
using System.IO;

namespace SdkHojaElectronica
{
	public class PoolConexiones {
		/// <summary>
		/// Keyed by the exact connection string, so two strings that differ only in spacing or
		/// order get separate pools.
		/// </summary>
		public static Hashtable pools = new Hashtable ();
		protected string stringConexion;
		/// <summary>
		/// Counts connections this pool has opened, used only in the console log; it never
		/// decreases when connections close.
		/// </summary>
		protected int numConexiones;
		/// <summary>
		/// Idle connections only: getConexion takes from the front and addConexion appends at the
		/// back, so idle connections are reused first-in first-out.
		/// </summary>
		protected LinkedList<Conexion> conexiones = new LinkedList<Conexion> ();

		public PoolConexiones (string aStringConexion)
		{
			stringConexion = aStringConexion;
		}

		public static Conexion getConexion(string aStringConexion)
		{
			// Hashtable indexing returns null for a missing key, which triggers lazy creation of
			// the pool.
			PoolConexiones pool = (PoolConexiones) pools[aStringConexion];
			if (pool == null)
			{
				Console.WriteLine("Creando pool");
				pool = new PoolConexiones (aStringConexion);
				pools.Add (aStringConexion, pool);
			}
			return pool.getConexion ();
		}

		public static void cerrarPools()
		{	
			Console.WriteLine("Cerrando pools");
			foreach (DictionaryEntry entry in pools) {
				try {
					((PoolConexiones)entry.Value).cerrarConexiones ();
				}
				catch (Exception ex) {
					Console.WriteLine (ex.StackTrace);
				}
			}

			// Clearing after closing means a later getConexion for the same string builds a fresh
			// pool.
			pools.Clear ();
		}

		[MethodImpl(MethodImplOptions.Synchronized)]
		public Conexion getConexion()
		{	
			// An empty list opens one new connection and pushes it, so the code below always finds
			// at least one element.
			if (conexiones.Count <= 0)
			{
				Console.WriteLine("Creando conexion " + (++numConexiones));
				addConexion (new Conexion (stringConexion, this));
			}

			Conexion resultado = conexiones.First.Value;
			conexiones.RemoveFirst ();
			Console.WriteLine("Obteniendo conexion (quedan " + conexiones.Count + " )");

			return resultado;
		}

		[MethodImpl(MethodImplOptions.Synchronized)]
		public void addConexion(Conexion aConexion)
		{
			// Stores a new wrapper around the same SqlConnection instead of aConexion itself;
			// since cerrar then nulls the old wrapper's pool, a second cerrar on that wrapper does
			// nothing.
			conexiones.AddLast (new Conexion (aConexion.getSQLConexion (), this));
		}

		[MethodImpl(MethodImplOptions.Synchronized)]
		public void cerrarConexiones()
		{
			// Each connection is removed before Close, so a failing Close is swallowed and the
			// loop still advances and ends.
			while (conexiones.Count > 0) {
				try {
					Conexion conexion = conexiones.First.Value;
					conexiones.RemoveFirst ();
					Console.WriteLine ("Cerrando conexion");
					conexion.getSQLConexion ().Close ();
				} catch (Exception) {

				}
			}
		}
	
	}

	public class Conexion 
	{
		protected PoolConexiones poolMadre;
		private SqlConnection conexion; // conexion a sql
		private Conexion (SqlConnection aConnection)
		{
			conexion = aConnection;
		}
        
		public Conexion (string aStringConexion, PoolConexiones aPoolMadre)
		{
			conexion = new SqlConnection (aStringConexion);
			// Opens immediately, so a bad connection string or unreachable server throws here,
			// inside getConexion.
			conexion.Open ();
			poolMadre = aPoolMadre;
		}

		public Conexion (SqlConnection aConexion, PoolConexiones aPoolMadre)
		{
			conexion = aConexion;
			poolMadre = aPoolMadre;
		}

		public SqlDataReader ejecutaQuery (string aQuery)
		{
			lock(this) {
				// regresa el resultado de la consulta aQuery
				SqlCommand comando = new SqlCommand (aQuery, conexion);
				SqlDataReader reader = comando.ExecuteReader ();
				// The command is disposed while the reader stays open on the connection; the
				// reader must be closed (ResultSet.close) before another query runs on this
				// connection unless the connection string enables multiple active result sets.
				comando.Dispose ();
				return reader;
			}
		}

		public void cerrar()
		{
			if (poolMadre != null) {
				Console.WriteLine ("Regresando conexion a pool");
				// The underlying SqlConnection goes back to the pool still open.
				poolMadre.addConexion (this);
				poolMadre = null;
			}
		}

		public ResultSet ejecutaQueryEmpresa (string aSentencia)
		{
			// lock(this) is reentrant, so the nested lock taken in ejecutaQuery does not deadlock.
			lock(this) {
				// regresa el resultado de aSentencia
				SqlDataReader reader = ejecutaQuery (aSentencia);
				ResultSet resultado = ResultSetImpl.crear (reader); 
				return resultado;
			}
		}

        public SqlConnection getSQLConexion()
		{
			return conexion;
		}
	}

	public class ResultSetImpl : ResultSet {
		protected SqlDataReader reader;

		public bool next()
		{
			// A null reader is treated as an empty result.
			if (reader != null) 
				return reader.Read ();
			else 
				return false;
		}

		public object getObject(int aColumna)
		{
			return reader.GetValue (aColumna);
		}
        public string getString(string aNombreColumna)
        {
            try
            {
                // Any failure, such as an unknown column name, yields null instead of an
                // exception; a DBNull value gives an empty string.
                return reader[aNombreColumna].ToString();
            }
            catch(Exception)
            {
                return null;
            }
            
        }
        public byte[] getBytes(string aNombreColumna)
        {
            try
            {
                // The buffer size comes from a column literally named tamano in the current row,
                // not from aNombreColumna; tamano 3 gives a 3-byte buffer filled from the named
                // column's first 3 bytes. A missing column, non-numeric size or read error returns
                // null.
                int TAMANO_BUFFER = Int32.Parse(reader["tamano"].ToString());
                byte[] buffer = new byte[TAMANO_BUFFER];
                this.reader.GetBytes(reader.GetOrdinal(aNombreColumna), 0, buffer, 0, TAMANO_BUFFER); 
                return buffer;
            }
            catch (Exception)
            {
                return null;
            }
        }
		public string getString(int aColumna)
		{
            try
            {
                return reader.GetValue(aColumna).ToString();
            }
            catch (Exception)
            {
                return null;
            }
		}

		public int getColumnCount()
		{
			return reader.FieldCount;
		}

		public string getColumnName(int aColumn)
		{
			return reader.GetName (aColumn);
		}

	
		/// <summary>
		/// The only place reader is set; the returned ResultSet owns it and close releases it.
		/// </summary>
		public static ResultSet crear(SqlDataReader aReader)
		{
			ResultSetImpl resultado = new ResultSetImpl ();
			resultado.reader = aReader;
			return resultado;
		}
	
		public void close() 
		{
			if (reader != null) 
				reader.Close ();
		}
	}
	/// <summary>
	/// COM registration with a fixed Guid and ProgId; ClassInterfaceType.None means COM clients
	/// reach members only through ISesion.
	/// </summary>
	[
	  Guid("0290C6CD-D6C1-4eb3-86D1-197B731AC6FC"),
	  ClassInterface(ClassInterfaceType.None),
	  ProgId("Sesion")
	]
	public class Sesion : ISesion {
		/// <summary>
		/// put stores keys upper-cased and get upper-cases its argument, so lookups ignore case:
		/// put("stringConexion", s) then get("STRINGCONEXION") returns s.
		/// </summary>
		protected Hashtable objetos = new Hashtable();
		private string gBdd;
		private string gServidor;
		public string bdd
		{
			get{return gBdd;}
			set{gBdd = value;}
		}
		public string servidor
		{
			get{return gServidor;}
			set{gServidor = value;}
		}

		public void setEmpresa(string aNombreBD)
		{
			// An empty name leaves every setting unchanged.
			if (aNombreBD == "")
				return;
			gBdd = aNombreBD;
			gServidor = "localhost";

			// Integrated Security logs in with the Windows account of the calling process.
			string stringConexion = "database= " + aNombreBD + ";server = localhost;Integrated Security= True";
			put("stringConexion", stringConexion);
		}


		public void setEmpresaServidor(string aNombreBD,string aServidor)
		{
			if (aNombreBD == "")
				return;
			if(aServidor=="")
				return;
			gBdd = aNombreBD;
			gServidor = aServidor;

			string stringConexion = "database= " + aNombreBD + ";server = " + aServidor + ";Integrated Security= True";
			put("stringConexion", stringConexion);
		}
		/// <summary>
		/// Builds the base-2 digits of iDec, most significant first; for 6: even, prepend 0, now 3;
		/// odd, prepend 1, now 1; odd, prepend 1, now 0; result 110. Zero or negative input returns
		/// an empty string.
		/// </summary>
		private string DecimalToBinn(int iDec)
		{
			string sBin = "";
			while (iDec >= 1)
			{
				if (iDec % 2 == 1 || iDec == 1)
				{
					sBin = "1" + sBin;
					iDec = iDec - 1;
				}
				else
				{
					sBin = "0" + sBin;
				}
				iDec = iDec / 2;
			}
			sBin = sBin.TrimStart('0');
			return sBin;
		}
		/// <summary>
		/// When bin1 is longer, bin2 is left-padded with zeros; the strings are then compared
		/// position by position, emitting 1 where the digits differ and 0 where they match.
		/// </summary>
		private string xor_x(string bin1, string bin2)
		{
			string resultado = "";
			while (bin1.Length > bin2.Length) bin2 = "0" + bin2;
			while (bin2.Length > bin1.Length) bin1 = "0" + bin2;
			for (int i = 0; i < bin1.Length; i++)
			{
				if (bin1[i] != bin2[i]) resultado = resultado + "1";
				else resultado = resultado + "0";
			}
			return resultado;
		}
		/// <summary>
		/// Walks digits from the rightmost with weight 1, doubling each step; any character other
		/// than 1 counts as 0, so 110 gives 0 + 2 + 4 = 6.
		/// </summary>
		private int BinnToDecimal(string iBin)
		{
			int i = 1;
			int j = 0;
			for (int icount = iBin.Length - 1; icount >= 0; icount--)
			{
				if (iBin[icount].ToString() == "1") j = j + i;
				i *= 2;
			}
			return j;
		}
		/// <summary>
		/// Reads aStr at positions 2, 4, 7, 11, 16 and so on, the gap growing by one each step;
		/// each chosen character's code goes to binary, is XORed with clave, and is turned back
		/// into a character appended to the result. Input of length 2 or less returns an empty
		/// string.
		/// </summary>
		public string desencriptar(string aStr)
		{
			int icount, jcount, idec;
			string str1 = "";
			string iBin = "";
			string clave = "1011";
			//comienza en el string llave inicio
			icount = 2;
			jcount = 0;
			while (icount < aStr.Length)
			{
				iBin = DecimalToBinn(aStr[icount]);
				iBin = xor_x(iBin, clave);
				idec = BinnToDecimal(iBin);
				str1 = str1 + ((char)idec).ToString();
				icount = icount + jcount + 2;
				jcount++;
			}
			return str1;
		}
		public void setEmpresaServidorUsuario(string aNombreBD, string aNombreUsuario, string aPassword, string aServidor)
		{
			string encriptionMode = "false";
			string[] valueField;
			if (aNombreBD == "")
				return;
			if (aServidor == "")
				return;
			gBdd = aNombreBD;
			gServidor = aServidor;

			StreamReader streamReader = null;
			try
            {
				// Tries the native registry view first and the WOW6432Node view second; if both
				// are missing, rk64 is null, the exception is swallowed below and encriptionMode
				// stays false.
				RegistryKey rk64 = Registry.LocalMachine.OpenSubKey("Software\\" + "Computación en Acción, SA CV" + "\\" + "CONTPAQ I NÓMINAS");
				if (rk64 == null)
				{
					rk64 = Registry.LocalMachine.OpenSubKey("Software\\WOW6432Node\\" + "Computación en Acción, SA CV" + "\\" + "CONTPAQ I NÓMINAS");
				}
				object direct = rk64.GetValue("DirectorioDatosSQL");
				rk64.Close();
				streamReader = new StreamReader(direct + @"\" + "CONTPAQiNOMINAS.properties");
				string line = "start";
				// Blank lines and lines starting with # are skipped and the first encripPassword
				// entry wins. If the file ends without it, the null line throws inside the
				// catch-all and encriptionMode stays false.
				while (line != null)
				{
					line = streamReader.ReadLine();
					if (line.Length > 0)
					{
						if (line[0] != '#')
						{
							valueField = line.Split('=');
							if (valueField[0].Trim() == "encripPassword")
							{
								encriptionMode = valueField[1].Trim();
								break;
							}
						}
					}
				}
			}
			catch { }
			finally
			{
				if (streamReader != null)
					streamReader.Close();
			}

			// The check ignores case, so True or true also sends aPassword through desencriptar.
			if (encriptionMode.ToUpper() == "TRUE") {
				aPassword = desencriptar(aPassword);
			}

			// Logs in with SQL Server user and password instead of Integrated Security.
			string stringConexion = "database= " + aNombreBD + ";server = " + aServidor + ";Uid = " + aNombreUsuario + " ;Pwd=" + aPassword + ";";
			put("stringConexion", stringConexion);
		}

		
		public void put(string aIdentificador, Object aValor)
		{
			// si no existe, entonces agregalo
			if(!objetos.ContainsKey(aIdentificador.ToUpper()))
			{
				objetos.Add(aIdentificador.ToUpper(), aValor);
			}
			else
			{
				objetos[aIdentificador.ToUpper()] = aValor;
			}
		}

		public object get(string aIdentificador)
		{
			// Returns null for an unknown key, since Hashtable indexing does not throw.
			return objetos[aIdentificador.ToUpper()];
		}

	}

	/// <summary>
	/// Progress dialog driven from a worker thread: each public method re-invokes itself on the UI
	/// thread when InvokeRequired, and the worker polls Cancelado to stop.
	/// </summary>
	public class FrmAvance : System.Windows.Forms.Form
	{
		private System.Windows.Forms.ProgressBar pgrBarAvance;
		private System.Windows.Forms.Button button1;
		private System.Windows.Forms.Label lblInformacion;
		/// <summary>
		/// Variable del diseñador requerida.
		/// </summary>
		private System.ComponentModel.Container components = null;
		private int gMaximo = 100;
		/// <summary>
		/// Set by the Cancel button or by closing the form and never reset, so once cancelled the
		/// form stays cancelled.
		/// </summary>
		private Boolean gTerminado = false;
		public Boolean Cancelado
		{
			get{return gTerminado;}
		}

		private delegate void DelegadoActualizaInformacion(string aInformacion);
		private delegate void DelegadoActualizaBarraAvance();
		private delegate void DelegadoCierra();
		private System.Windows.Forms.Panel panel1;
		private System.Windows.Forms.Label lblContador;
		private System.Windows.Forms.Timer timer1;
		/// <summary>
		/// Starts true to match the Marquee style set in InitializeComponent.
		/// </summary>
		private Boolean gOscilando=true;

		private delegate void DelegadoTick(object sender, System.EventArgs e);
		private delegate void DelegadoOscilar(Boolean aOscilar);
		private delegate void DelegadoMsgError(String aMsgError);
		private delegate void DelegadoAsignaMaximo(int aMaximo);
		public FrmAvance(string aTitulo)
		{
			InitializeComponent();
			FormClosing += new FormClosingEventHandler(FrmAvance_FormClosing);
			this.Text = aTitulo;
		}
		private void FrmAvance_FormClosing(object sender, FormClosingEventArgs e)
		{
			gTerminado = true;
		}
		private void button1_Click(object sender, System.EventArgs e)
		{
			gTerminado = true;
		}


		public void ActualizaInformacion(string aInformacion)
		{
			if (lblInformacion.InvokeRequired)
			{
				// Invoke blocks the calling thread until the UI thread has applied the update.
				this.Invoke(new DelegadoActualizaInformacion(this.ActualizaInformacion), new object[] { aInformacion });
			}
			else
			{
				lblInformacion.Text = aInformacion;
			}
		}

		public void AsignaValorMaximo(int aMaximo)
		{
			if(pgrBarAvance.InvokeRequired)
			{
				this.Invoke(new DelegadoAsignaMaximo(this.AsignaValorMaximo), new object[] { aMaximo });
			}
			else
			{
				pgrBarAvance.Maximum = aMaximo;
				// Remembered so Oscila(false) can restore this maximum after marquee mode forced
				// it to 100.
				gMaximo = aMaximo;
			}
		}

		public void Avanza()
		{
			if(pgrBarAvance.InvokeRequired)
			{
				this.Invoke(new DelegadoActualizaBarraAvance(this.Avanza));
			}else
			{
				// Wraps instead of passing Maximum: with Maximum 100, Step 1 and Value 100, the
				// next call sets Value to 1.
				if(pgrBarAvance.Value + pgrBarAvance.Step > pgrBarAvance.Maximum)
				{
					pgrBarAvance.Value = pgrBarAvance.Minimum + pgrBarAvance.Step;
				}else
				{
					pgrBarAvance.Value = pgrBarAvance.Value + pgrBarAvance.Step;
				}
				lblContador.Text = pgrBarAvance.Value.ToString() + " de " + pgrBarAvance.Maximum.ToString();

			}
		}
		
		public void CierraDialogoAvance()
		{
			if(this.InvokeRequired)
			{
				this.Invoke(new DelegadoCierra(this.CierraDialogoAvance));
			}
			else
			{
				this.Close();
			}
		}

		private void timer1_Tick(object sender, System.EventArgs e)
		{
			if(this.InvokeRequired)
			{
				this.Invoke(new DelegadoTick(this.timer1_Tick), new object[] { sender, e });
			}
			else
			{
				// Ticks refresh the counter only in continuous mode; in marquee mode Oscila has
				// left it blank.
				if(!gOscilando)
				{
					lblContador.Text = pgrBarAvance.Value.ToString() + " de " + pgrBarAvance.Maximum.ToString();
				}

			}
		}
		public void Oscila(Boolean aOscilar)
		{
			if(this.InvokeRequired)
			{
				this.Invoke(new DelegadoOscilar(this.Oscila), new object[] { aOscilar });
			}
			else
			{
				gOscilando = aOscilar;
				// Value is zeroed before Maximum changes, so it is never above the new maximum.
				pgrBarAvance.Value = 0;
				lblContador.Text = "";
				if(aOscilar)
				{
					pgrBarAvance.Maximum = 100;
					pgrBarAvance.Style = ProgressBarStyle.Marquee;
					pgrBarAvance.MarqueeAnimationSpeed = 25;
				}
				else
				{
					AsignaValorMaximo(gMaximo);
					pgrBarAvance.Style = ProgressBarStyle.Continuous;
				}
			}
		}
		public void MuestraError(string aMsgError)
		{
			if(this.InvokeRequired)
			{
				this.Invoke(new DelegadoMsgError(this.MuestraError), new object[] { aMsgError });
			}
			else
			{
				lblInformacion.ForeColor = System.Drawing.Color.Red;
				lblInformacion.Text = aMsgError;
				// Refresh paints the red text now, because the Sleep below holds the UI thread,
				// and any worker waiting in Invoke, for 3.5 seconds.
				lblInformacion.Refresh();
				System.Threading.Thread.Sleep(3500);
				lblInformacion.ForeColor = System.Drawing.Color.Black;
			}
		}

		/// <summary>
		/// Limpiar los recursos que se estén utilizando.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Código generado por el Diseñador de Windows Forms
		/// <summary>
		/// Método necesario para admitir el Diseñador. No se puede modificar
		/// el contenido del método con el editor de código.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FrmAvance));
			this.pgrBarAvance = new System.Windows.Forms.ProgressBar();
			this.button1 = new System.Windows.Forms.Button();
			this.lblInformacion = new System.Windows.Forms.Label();
			this.panel1 = new System.Windows.Forms.Panel();
			this.lblContador = new System.Windows.Forms.Label();
			this.timer1 = new System.Windows.Forms.Timer(this.components);
			this.panel1.SuspendLayout();
			this.SuspendLayout();
			// 
			// pgrBarAvance
			// 
			this.pgrBarAvance.BackColor = System.Drawing.SystemColors.Control;
			this.pgrBarAvance.ForeColor = System.Drawing.Color.LimeGreen;
			this.pgrBarAvance.Location = new System.Drawing.Point(10, 35);
			this.pgrBarAvance.MarqueeAnimationSpeed = 25;
			this.pgrBarAvance.Name = "pgrBarAvance";
			this.pgrBarAvance.Size = new System.Drawing.Size(310, 20);
			this.pgrBarAvance.Step = 1;
			this.pgrBarAvance.Style = System.Windows.Forms.ProgressBarStyle.Marquee;
			this.pgrBarAvance.TabIndex = 0;
			// 
			// button1
			// 
			this.button1.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.button1.Location = new System.Drawing.Point(325, 35);
			this.button1.Name = "button1";
			this.button1.Size = new System.Drawing.Size(70, 20);
			this.button1.TabIndex = 1;
			this.button1.Text = "&Cancelar";
			this.button1.UseVisualStyleBackColor = true;
			this.button1.Click += new System.EventHandler(this.button1_Click);
			// 
			// lblInformacion
			// 
			this.lblInformacion.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.lblInformacion.Location = new System.Drawing.Point(10, 10);
			this.lblInformacion.Name = "lblInformacion";
			this.lblInformacion.Size = new System.Drawing.Size(310, 20);
			this.lblInformacion.TabIndex = 2;
			// 
			// panel1
			// 
			this.panel1.Controls.Add(this.lblContador);
			this.panel1.Controls.Add(this.button1);
			this.panel1.Controls.Add(this.lblInformacion);
			this.panel1.Controls.Add(this.pgrBarAvance);
			this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panel1.Location = new System.Drawing.Point(0, 0);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(404, 86);
			this.panel1.TabIndex = 3;
			// 
			// lblContador
			// 
			this.lblContador.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.lblContador.Location = new System.Drawing.Point(12, 59);
			this.lblContador.Name = "lblContador";
			this.lblContador.Size = new System.Drawing.Size(310, 20);
			this.lblContador.TabIndex = 3;
			// 
			// timer1
			// 
			this.timer1.Enabled = true;
			this.timer1.Tick += new System.EventHandler(this.timer1_Tick);
			// 
			// FrmAvance
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.button1;
			this.ClientSize = new System.Drawing.Size(404, 86);
			this.Controls.Add(this.panel1);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "FrmAvance";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Procesador de formatos word";
			this.TopMost = true;
			this.panel1.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion
	}

	/// <summary>
	/// Plain holder pairing a user-facing label with its database field and value, plus the master
	/// and detail tables, aliases and relation used to reach it.
	/// </summary>
	public class TEtiqueta
	{
		public string Etiqueta_Usuario;
		public string Campo_BDD;
		public string Valor_BDD;
		
		public string TablaMaestro;
		public string AliasTM;
		public string TablaDetalle;
		public string AliasTD;
		public string Relacion;

		/// <summary>
		/// Parameter order (label, master table, master alias, field, relation, detail table,
		/// detail alias, value) differs from the field declaration order, so callers must pass
		/// arguments by position carefully.
		/// </summary>
		public TEtiqueta(string aEtiqueta_Usuario, string aTMaestro, string aAliasTM, string aCampoBDD, string aRelacion, string aTDetalle, string aAliasTD, string aValorBDD)
		{
			Etiqueta_Usuario = aEtiqueta_Usuario;
			Campo_BDD = aCampoBDD;
			Valor_BDD = aValorBDD;

			TablaMaestro = aTMaestro;
			AliasTM = aAliasTM;
			TablaDetalle = aTDetalle;
			AliasTD = aAliasTD;
			Relacion = aRelacion;
		}
	}

	public class TEmpleado
	{
		public int idEmpleado;
		public string nombreDoc;

		public TEmpleado(int aIdEmpleado)
		{
			idEmpleado = aIdEmpleado;
			// nombreDoc starts empty, not null.
			nombreDoc = "";
		}
	}
}
