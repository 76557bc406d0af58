/*
 * Checks a JSON request string before the signing flow uses it, reporting the first problem found
 * as an error flag and message instead of an exception. ValidateInputData deserializes the text
 * into InputData, then tests the fields in a fixed order and returns as soon as one fails, so only
 * one message is ever reported. Every failure goes through SetValidationError, which marks and
 * returns the same result object that started out error-free. A result with HayError false
 * therefore means every check that applied to the request passed.
 */
using Documentos.Models;
using Newtonsoft.Json;
using System;

namespace Documentos.Logic
{
    public class Validator
    {
        /// <summary>
        /// Valída que cada dato tenga un formato correcto 
        /// </summary>
        /// <param name="inputData"> Cadena con estructura JSON </param>  
        /// <returns>resultado de la validación con el mensaje de error, si lo hubo</returns>
        public ValidacionResultado ValidateInputData(string inputData, bool validateKey = false)
        {
            // Starts as success; each failing branch below flips this same instance through
            // SetValidationError.
            var validacion = new ValidacionResultado { HayError = false, MensajeError = String.Empty };

            // Null, empty or whitespace-only input is rejected before Json.NET sees it.
            if (String.IsNullOrWhiteSpace(inputData))
            {
                return SetValidationError(validacion, "La cadena de entrada no puede ser null o vacía");
            }

            InputData d;

            try
            {
                // Malformed JSON throws and is reported by the catch with the parser's own
                // message; the literal text null deserializes to null and is caught by the check
                // below.
                d = JsonConvert.DeserializeObject<InputData>(inputData);

                if (d == null)
                {
                    return SetValidationError(validacion, "La cadena de entrada no pudo ser deserializada con éxito");
                }
            }
            catch (Exception ex)
            {
                return SetValidationError(validacion, "Error al deserializar los datos: " + ex.Message);
            }

            if (!IsValidString(d.Authorization))
            {
                return SetValidationError(validacion, "Authorization no es válido");
            }

            if (!IsValidString(d.IdentityId))
            {
                return SetValidationError(validacion, "IdentityId no es válido");
            }

            // The field arrives as a string and must parse as an integer equal to 1 or 2: "2"
            // passes, while "0", "3", "1.0" or a missing value all fail with the same message.
            if (!int.TryParse(d.DocumentTypeOwner, out int documentType) || documentType < 1 || documentType > 2)
            {
                return SetValidationError(validacion, "DocumentTypeOwner solo admite el valor 1 o 2");
            }

            // Only type 2 requires the service, license, Rfc and role fields; with type 1 they may
            // be absent or blank.
            if (documentType == 2)
            {
                if (!IsValidString(d.ServiceId))
                {
                    return SetValidationError(validacion, "ServiceId no es válido");
                }

                if (!IsValidString(d.LicenseId))
                {
                    return SetValidationError(validacion, "LicenseId no es válido");
                }

                if (!IsValidString(d.Rfc))
                {
                    return SetValidationError(validacion, "Rfc no es válido");
                }

                if (!IsValidString(d.RoleId))
                {
                    return SetValidationError(validacion, "RoleId no es válido");
                }
            }

            // TransportKey is required only when the caller asks for it through validateKey.
            if (validateKey)
            {
                if (!IsValidString(d.TransportKey))
                {
                    return SetValidationError(validacion, "TransportKey no es válido");
                }
            }

            // These five fields are required for both document types.
            if (!IsValidString(d.Flow))
            {
                return SetValidationError(validacion, "Flow no es válido");
            }

            if (!IsValidString(d.Path))
            {
                return SetValidationError(validacion, "Path no es válido");
            }

            if (!IsValidString(d.UrlBase))
            {
                return SetValidationError(validacion, "UrlBase no es válido");
            }

            if (!IsValidString(d.UrlCryptoService))
            {
                return SetValidationError(validacion, "UrlCryptoService no es válido");
            }

            if (!IsValidString(d.UrlDocuments))
            {
                return SetValidationError(validacion, "UrlDocuments no es válido");
            }

            return validacion;
        }

        /// <summary>
        /// Whitespace counts as missing, so "   " fails just like null.
        /// </summary>
        private bool IsValidString(string value)
        {
            return !String.IsNullOrWhiteSpace(value);
        }

        /// <summary>
        /// Mutates and returns the passed-in result so each check can fail and return in a single
        /// statement.
        /// </summary>
        private ValidacionResultado SetValidationError(ValidacionResultado validacion, string mensajeError)
        {
            validacion.HayError = true;
            validacion.MensajeError = mensajeError;

            return validacion;
        }

    }
}
