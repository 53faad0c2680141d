/// <summary>
/// Names a legal document and its version for a request.
/// </summary>
public class RequiredLegalDocRequest
{
    public string docName { get; set; }

    public string version { get; set; }
}
