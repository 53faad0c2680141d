/*
 * Adds RestSharp response helpers. One turns a response into a readable multi-line error text, and
 * the others classify HTTP status codes by their numeric range.
 */
using System.Collections.Generic;
using System.Linq;
using System.Net;
using RestSharp;

namespace GalnoRex {
    public static class BackendUtils {
        /// <summary>
        /// Sections appear in a fixed order: status as a number, URI, error message, body, request
        /// parameters, then headers. Each header appears on its own line as "name: value".
        /// </summary>
        public static string ToFormattedError(this IRestResponse response) {
            return $"STATUS:\n{(int)response.StatusCode}\nURI:\n{response.ResponseUri}\nMESSAGE:\n{response.ErrorMessage}\nDATA:\n{response.Content}\nPARAMS:\n{response.Request.Parameters.ToFormattedList()}\nHEADERS:\n{response.Headers.ToFormattedList()}";
        }

        /// <summary>
        /// A null or empty list gives an empty string. This check is needed because Aggregate with
        /// no seed throws on an empty sequence.
        /// </summary>
        public static string ToFormattedList(this IEnumerable<Parameter> parameterList) {
            if (parameterList == null || !parameterList.Any()) {
                return string.Empty;
            }

            return parameterList
                .Select(p => $"{p.Name}: {p.Value}")
                .Aggregate((a, b) => $"{a}\n{b}");
        }

        /// <summary>
        /// Any 2xx code counts as success. For example, 204 gives true and 304 gives false.
        /// </summary>
        public static bool IsSuccessStatus(this HttpStatusCode status) {
            int statusCode = (int) status;
            
            return statusCode >= 200 && statusCode < 300;
        }

        /// <summary>
        /// Only codes from 500 to 599 match. For example, 503 gives true and 404 gives false.
        /// </summary>
        public static bool IsServerErrorStatus(this HttpStatusCode status) {
            int statusCode = (int) status;
            
            return statusCode >= 500 && statusCode < 600;
        }
    }
}
