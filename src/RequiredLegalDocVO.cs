/*
 * Adds a document URL and acceptance date to the name and version.
 */
using System;

public sealed class RequiredLegalDocVO : RequiredLegalDocRequest
{
    public string legalDocUrl { get; set; }

    public DateTime acceptedDate { get; set; }
}
