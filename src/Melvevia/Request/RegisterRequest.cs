/*
 * Request body holding the given identity requests as a list. With no arguments the list is empty.
 */
using System.Collections.Generic;

namespace Melvevia.Request
{
    public class RegisterRequest
    {
        public RegisterRequest(params IdentityRequest[] requests)
        {
            identityRequests = new List<IdentityRequest>(requests);
        }

        public List<IdentityRequest> identityRequests { get; set; }
    }
}
