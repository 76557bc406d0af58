-- Fills the database of the SQL Server replacement: sqlite3 <data folder>/<database>.sqlite < empleados.sql
CREATE TABLE IF NOT EXISTS nom10006 (idpuesto INTEGER PRIMARY KEY, descripcion TEXT);
CREATE TABLE IF NOT EXISTS nom10001 (idempleado INTEGER PRIMARY KEY, nombrelargo TEXT, sexo TEXT, idpuesto INTEGER, funciones TEXT);
.parameter init
.parameter set @idpuesto 1
.parameter set @descripcion "'Auxiliar contable'"
INSERT OR REPLACE INTO nom10006 (idpuesto, descripcion) VALUES (@idpuesto, @descripcion);
.parameter set @idempleado 1
.parameter set @nombre "'María Fernanda Ruiz Soto'"
.parameter set @sexo "'F'"
.parameter set @funciones "'Registrar pólizas de ingresos, egresos y diario; conciliar las cuentas bancarias cada mes; preparar los papeles de trabajo de las declaraciones provisionales de ISR e IVA; archivar los comprobantes fiscales digitales recibidos y emitidos; apoyar en el cierre mensual y anual de la contabilidad.'"
INSERT OR REPLACE INTO nom10001 (idempleado, nombrelargo, sexo, idpuesto, funciones) VALUES (@idempleado, @nombre, @sexo, @idpuesto, @funciones);
.parameter set @idempleado 2
.parameter set @nombre "'José Luis Martínez Peña'"
.parameter set @sexo "'M'"
.parameter set @funciones "'Capturar las nóminas semanales.'"
INSERT OR REPLACE INTO nom10001 (idempleado, nombrelargo, sexo, idpuesto, funciones) VALUES (@idempleado, @nombre, @sexo, @idpuesto, @funciones);
