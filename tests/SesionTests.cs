/*
 * Tests Sesion, which turns company, server, user and password into SqlClient connection strings
 * and keeps other values by case-insensitive key. It also tests the connection pool, which runs
 * queries with those strings against a TdsServer backed by SQLite. Installation writes what Sesion
 * reads to decide whether the password must be decoded: a data folder in the registry and a
 * properties file inside it.
 */
using Microsoft.Win32;
using SdkHojaElectronica;
using SqlServer;
using System.Data.SqlClient;
using System.IO;
using Xunit;

namespace Tests
{
    public class SesionTests
    {
        /// <summary>Leaves the data folder in the registry and its properties file, as a payroll installation does.</summary>
        private static void Installation(string encripPassword)
        {
            string datos = TestSupport.NewFolder();
            Registry.LocalMachine.CreateSubKey(TestSupport.SesionKey).SetValue("DirectorioDatosSQL", datos);
            // The flag follows a comment line and another setting, so it has to be found among
            // other lines.
            File.WriteAllText(datos + @"\" + "CONTPAQiNOMINAS.properties", "# generado\nservidor=local\nencripPassword=" + encripPassword + "\n");
        }

        [Fact]
        public void Sesion_StoresConnectionStringsAndObjects()
        {
            var sesion = new Sesion();
            sesion.setEmpresa("empresa1");
            // Without a user, the string uses integrated security, and setEmpresa alone targets
            // localhost.
            Assert.Equal("database= empresa1;server = localhost;Integrated Security= True", sesion.get("stringConexion"));

            sesion.setEmpresaServidor("empresa2", "srv01");
            Assert.Equal(new[] { "empresa2", "srv01" }, new[] { sesion.bdd, sesion.servidor });
            // Keys are matched regardless of case.
            Assert.Equal("database= empresa2;server = srv01;Integrated Security= True", sesion.get("STRINGCONEXION"));

            sesion.setEmpresa("");
            sesion.setEmpresaServidor("empresa3", "");
            sesion.setEmpresaServidorUsuario("", "sa", "x", "srv02");
            // An empty company or server is ignored: none of the three calls changes bdd or
            // servidor.
            Assert.Equal(new[] { "empresa2", "srv01" }, new[] { sesion.bdd, sesion.servidor });

            sesion.put("Usuario", 7);
            sesion.put("USUARIO", 8);
            // A put whose key differs only in case overwrites the earlier value instead of adding
            // another.
            Assert.Equal(8, sesion.get("usuario"));
            Assert.Null(sesion.get("otro"));
        }

        [Fact]
        public void SetEmpresaServidorUsuario_DecodesPasswordOnlyWhenPropertiesSaySo()
        {
            var sesion = new Sesion();
            Installation("false");
            sesion.setEmpresaServidorUsuario("empresa1", "sa", "AbCdEfGhIj", "127.0.0.1,1433");
            Assert.Equal("database= empresa1;server = 127.0.0.1,1433;Uid = sa ;Pwd=AbCdEfGhIj;", sesion.get("stringConexion"));

            // A new installation replaces the registry value, so the second call sees "true" only
            // if the properties file is read on each call.
            Installation("true");
            sesion.setEmpresaServidorUsuario("empresa1", "sa", "AbCdEfGhIj", "127.0.0.1,1433");
            // The decoded value differs from the input, and that value, not the input, is what
            // goes into Pwd.
            string decoded = sesion.desencriptar("AbCdEfGhIj");
            Assert.NotEqual("AbCdEfGhIj", decoded);
            Assert.Equal("database= empresa1;server = 127.0.0.1,1433;Uid = sa ;Pwd=" + decoded + ";", sesion.get("stringConexion"));
        }

        [Fact]
        public void PooledQueries_RunThroughSesionConnectionString()
        {
            string data = TestSupport.NewFolder();
            string db = Path.Combine(data, "empresa1.sqlite");
            TestSupport.Sqlite(db, "CREATE TABLE nom10001 (idempleado INTEGER, nombrelargo TEXT, sueldo REAL, tamano INTEGER, foto BLOB)");
            TestSupport.Sqlite(db, "INSERT INTO nom10001 VALUES (@p0, @p1, @p2, @p3, @p4)", 1, "Ana López", 350.75, 3, new byte[] { 7, 8, 9 });
            int port = TestSupport.FreePort();
            Installation("false");
            var sesion = new Sesion();
            sesion.setEmpresaServidorUsuario("empresa1", "sa", "Secreto1", "127.0.0.1," + port);
            // The string is built before the server starts, so building it does not connect.
            string stringConexion = (string)sesion.get("stringConexion");

            using (new TdsServer(port, data, "sa", "Secreto1"))
            {
                Conexion conexion = PoolConexiones.getConexion(stringConexion);
                SqlConnection fisica = conexion.getSQLConexion();
                ResultSet rs = conexion.ejecutaQueryEmpresa("SELECT ISNULL(nombrelargo,'') AS nombre, sueldo, tamano, foto FROM nom10001 WHERE idempleado = 1");
                Assert.True(rs.next());
                // Columns are found by alias or by zero-based index, and getString turns the REAL
                // sueldo into "350.75".
                Assert.Equal(new[] { "Ana López", "Ana López", "350.75" }, new[] { rs.getString("nombre"), rs.getString(0), rs.getString(1) });
                // getObject keeps the stored type, here a double.
                Assert.Equal(350.75, rs.getObject(1));
                // Only the four selected columns count, not the table's five.
                Assert.Equal(4, rs.getColumnCount());
                Assert.Equal("tamano", rs.getColumnName(2));
                Assert.Equal(new byte[] { 7, 8, 9 }, rs.getBytes("foto"));
                Assert.False(rs.next());
                rs.close();

                conexion.cerrar();
                Conexion otra = PoolConexiones.getConexion(stringConexion);
                // cerrar returns the connection to the pool without closing it, so the next
                // request with the same string gets the same open SqlConnection.
                Assert.Same(fisica, otra.getSQLConexion());
                Assert.Equal(System.Data.ConnectionState.Open, fisica.State);
                otra.cerrar();

                PoolConexiones.cerrarPools();
                // cerrarPools closes every physical connection and leaves pools empty.
                Assert.Equal(System.Data.ConnectionState.Closed, fisica.State);
                Assert.Empty(PoolConexiones.pools);
            }
        }

        [Fact]
        public void PooledQueries_WrongPasswordAndBadSqlReachTheCaller()
        {
            string data = TestSupport.NewFolder();
            TestSupport.Sqlite(Path.Combine(data, "empresa1.sqlite"), "CREATE TABLE nom10001 (idempleado INTEGER)");
            int port = TestSupport.FreePort();
            using (new TdsServer(port, data, "sa", "Secreto1"))
            {
                // getConexion opens the connection at once, so a wrong password fails here; 18456
                // is SQL Server's login-failed error number.
                var error = Assert.Throws<SqlException>(() => PoolConexiones.getConexion("database= empresa1;server = 127.0.0.1," + port + ";Uid = sa ;Pwd=otra;"));
                Assert.Equal(18456, error.Number);

                Conexion conexion = PoolConexiones.getConexion("database= empresa1;server = 127.0.0.1," + port + ";Uid = sa ;Pwd=Secreto1;");
                var sqlError = Assert.Throws<SqlException>(() => conexion.ejecutaQueryEmpresa("SELECT nada FROM nom99999"));
                // A query error comes back as a SqlException naming the missing table, not as an
                // empty result.
                Assert.Contains("nom99999", sqlError.Message);
                conexion.cerrar();
                PoolConexiones.cerrarPools();
            }
        }
    }
}
