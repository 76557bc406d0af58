/*
 * Declares the late-bound COM contract for the signing component: two methods that each take and
 * return a JSON string, dispatched by fixed DispIds.
 */
using Microsoft.Win32;
using System;
using System.Runtime.InteropServices;

namespace nomDocumentos
{
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    [Guid("85257ED9-73C5-48A9-8698-6A99A0AA6909")]
    public interface ILegalDocuments2
    {
        #region Interface Methods

        [DispId(2)]
        string ExecuteDocumentsToSign(string data);

        [DispId(3)]
        string ValidateDocumentsToSign(string data);

        #endregion
    }
}
