/*
 * Declares a Guid-identified COM dispatch interface for selecting a database, optionally with a
 * server and credentials, and for reading or setting its names.
 */
using System;
using System.Runtime.InteropServices;

namespace SdkHojaElectronica
{
    // Interfaz de visbilidad
    [Guid("F27B94EF-C6FC-457b-8DDF-94726BF80B1D")]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface ISesion
    {
        [DispId(1)]
        void setEmpresa(string aNombreBD);

        [DispId(2)]
        void setEmpresaServidor(string aNombreBD, string aServidor);

        /// <summary>
        /// Each property's getter and setter share one DispId.
        /// </summary>
        [DispId(3)]
        string bdd { set; get; }

        [DispId(4)]
        string servidor { set; get; }

        [DispId(5)]
        void setEmpresaServidorUsuario(string aNombreBD, string aNombreUsuario, string aPassword, string aServidor);
    }
}
