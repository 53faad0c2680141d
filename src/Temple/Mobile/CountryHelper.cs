namespace Temple.Mobile
{
    /// <summary>
    /// Country helper of the device library. The terms view only has it injected; nothing of it is used in this
    /// code.
    /// </summary>
    public class CountryHelper
    {
    }
}
