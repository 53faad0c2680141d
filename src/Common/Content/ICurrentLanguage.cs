namespace Common.Content
{
    /// <summary>
    /// The player's language, in the forms the backend asks for.
    /// </summary>
    public interface ICurrentLanguage
    {
        string CurrentLanguageCodeOrEmpty { get; }

        string PreferredLanguageCode { get; }
    }
}
