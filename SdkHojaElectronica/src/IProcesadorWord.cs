/*
 * Declares a Guid-identified COM dispatch interface that late-bound clients call by DispId,
 * passing connection strings or an employee id array with a format.
 */
using System;
using System.Runtime.InteropServices;

namespace SdkHojaElectronica
{
    // Interfaz de visbilidad
    [Guid("98F03ABC-1BBB-4b30-A5D4-E80F99398765")]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface IProcesadorWord
    {
        [DispId(1)]
        void AsignaSesion(string aBDD, string aNombreUsuario, string aPassword, string aServer);

        [DispId(2)]
        void ImprimeContratos(int[] aEmpleados, string aFormato);
    }
}
