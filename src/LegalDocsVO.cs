/*
 * Legal document options, each grouping a list of required document entries.
 */
using System.Collections.Generic;
using Melvevia;

public sealed class LegalDocsVO
{
    public List<AcceptanceOption> acceptanceOptions { get; set; }

    public class AcceptanceOption
    {
        public List<RequiredLegalDocVO> requiredLegalDocs { get; set; }
    }
}
