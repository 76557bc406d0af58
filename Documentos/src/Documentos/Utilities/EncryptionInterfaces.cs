using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;

namespace Documentos.Utilities
{
    /// <summary> Clase que implementa una interfaz para encriptar datos a través de una llave simétrica </summary>
    internal interface ISymmetricEncryption
    {
        /// <summary> Método que encripta los datos especificados con la llave simétrica </summary>
        /// <param name="toEncrypt">datos a encriptar</param>
        /// <param name="key">llave</param>
        /// <returns>dato encriptado</returns>
        byte[] Encrypt(byte[] toEncrypt, byte[] key);
    }

    /// <summary> Clase que implementa una interfaz para encriptar datos a través de una llave asimétrica o pública</summary>
    internal interface IRSAEncryption
    {
        /// <summary> Método que encripta los datos a través del RSAParameters del certificado</summary>
        /// <param name="toEncrypt">datos a encriptar</param>
        /// <param name="publicKey">parámetros del certificado</param>
        /// <returns>datos encriptados</returns>
        byte[] Encrypt(byte[] toEncrypt, RSAParameters publicKey);
    }
}
