namespace Miteza.Analytics
{
	/// <summary>
	/// The part of the app an analytics call is about; the names are sent as they are written.
	/// </summary>
	public enum AnalyticsSection
	{
		none,
		account,
		quest,
		prequest,
		swords
	}
}
