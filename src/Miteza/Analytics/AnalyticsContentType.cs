namespace Miteza.Analytics
{
	/// <summary>
	/// The kind of content an interaction is about; ToLabel sends it as "adbp:" and the name.
	/// </summary>
	public enum AnalyticsContentType
	{
		none
	}
}
